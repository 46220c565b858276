/*
 * Turns device tilt into two virtual input axes. Start takes the current tilt as neutral through
 * Calibrate. Update then rotates each accelerometer reading by that calibration, scales it by the
 * sensitivities, clamps it to -1..1 and writes it to the axes registered with CnInputManager while
 * the component is enabled.
 */
using UnityEngine;
using CnControls;

namespace CnControls 
{
    public class AccelerometerControl : MonoBehaviour 
    {																					
        public string HorizontalAxisName  = "Horizontal";				
        public string VerticalAxisName    = "Vertical";					  
        
        public float VerticalSensivity;
        public float HorizontalSensivity;
        public int inverse = -1;
        
        private Vector3 _InputDir;			

        Quaternion calibrationQuaternion;																
        
        protected VirtualAxis HorizintalAxis;
        protected VirtualAxis VerticalAxis;
        
        Vector3 initialOrientation;
        Vector3 wantedDeadZone = Vector3.zero;                



        /// <summary>
        /// Input.acceleration reads (0,0,-1) when the device lies flat and face up. The inverse
        /// rotation maps the current tilt to that reading, so holding the current pose gives axes
        /// near zero.
        /// </summary>
        public void Calibrate() 
        {																	
            var v = Quaternion.FromToRotation(new Vector3(0, 0, -1), Input.acceleration);
            calibrationQuaternion = Quaternion.Inverse(v);
        }



        Vector3 getAccelerometer(Vector3 accelerator) 
        {															
            return calibrationQuaternion * accelerator;
        }



        void OnEnable() 
        {
            // Axes made once are reused, so the same objects are unregistered in OnDisable and
            // registered again on the next enable.
            HorizintalAxis     = HorizintalAxis ?? new VirtualAxis(HorizontalAxisName);
            VerticalAxis       = VerticalAxis ?? new VirtualAxis(VerticalAxisName);
            
            CnInputManager.RegisterVirtualAxis(HorizintalAxis);
            CnInputManager.RegisterVirtualAxis(VerticalAxis);
        }



        void OnDisable() 
        {
            CnInputManager.UnregisterVirtualAxis(HorizintalAxis);
            CnInputManager.UnregisterVirtualAxis(VerticalAxis);
        }
        
        void Awake()
        {
            // The stored preference replaces the inspector value: 0 gives -1, any other value or
            // no value gives 1.
            inverse = PlayerPrefs.GetInt("inverse", 1) == 0 ? -1 : 1;
        }

        void Start() 
        {
            Calibrate();
        }
        
        
        void Update() 
        {
            _InputDir = getAccelerometer(Input.acceleration);
            // Example: tilt x 0.2 with sensitivity 3 gives 0.6, while 0.5 with sensitivity 3 gives
            // 1.5, clamped to 1.
            var axisX = Mathf.Clamp(_InputDir.x * HorizontalSensivity, -1f, 1f);
            var axisY = Mathf.Clamp(_InputDir.y * VerticalSensivity, -1f, 1f);
            HorizintalAxis.Value = axisX;
            VerticalAxis.Value = axisY * inverse;
        }

    }																	

}
