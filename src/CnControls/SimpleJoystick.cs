/*
 * While a pointer drags, the offset from where it was pressed is divided by MovementRange, capped
 * at length 1 and written to the two virtual axes, and then the change callback runs. Releasing
 * the pointer or disabling the component puts both axes back to 0. Enabling registers the axes
 * with CnInputManager and disabling unregisters them. The autopilot target is separate state:
 * SetTarget raises it, ResetTarget lowers it, and neither touches the axes.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    /// <summary>
    /// On-screen stick feeding the virtual Horizontal and Vertical axes. It also holds the autopilot
    /// target that the drone steers toward while the player's controls are taken away.
    /// </summary>
    public class SimpleJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";
        public float MovementRange = 100f;
        /// <summary>
        /// Awake overwrites the inspector value, so only the stored preference decides this factor,
        /// and the vertical value is multiplied by it.
        /// </summary>
        public int inverse = -1;

        public bool hasTarget { get; private set; }
        public Vector3 target { get; private set; }

        VirtualAxis horizontalAxis;
        VirtualAxis verticalAxis;
        Vector2 pressedAt;
        Action onChanged;

        void Awake()
        {
            // Same rule as AccelerometerControl: a stored 0 inverts the vertical axis.
            inverse = PlayerPrefs.GetInt("inverse", 1) == 0 ? -1 : 1;
        }

        void OnEnable()
        {
            // Each axis is created once and the same object is reused on every later enable.
            horizontalAxis = horizontalAxis ?? new VirtualAxis(HorizontalAxisName);
            verticalAxis = verticalAxis ?? new VirtualAxis(VerticalAxisName);
            CnInputManager.RegisterVirtualAxis(horizontalAxis);
            CnInputManager.RegisterVirtualAxis(verticalAxis);
        }

        void OnDisable()
        {
            // Clearing the values first means the reused axis objects hold 0 when they are
            // registered again.
            horizontalAxis.Value = 0f;
            verticalAxis.Value = 0f;
            CnInputManager.UnregisterVirtualAxis(horizontalAxis);
            CnInputManager.UnregisterVirtualAxis(verticalAxis);
        }

        public void SetTarget(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
        }

        public void ResetTarget()
        {
            // Only the flag is cleared; target keeps its last point.
            hasTarget = false;
        }

        public void SetOnChanged(Action onChanged)
        {
            this.onChanged = onChanged;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressedAt = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // With MovementRange 100, a drag of 60 px right and 80 px up gives (0.6, 0.8), length
            // 1, so it is kept; 150 px right gives 1.5, which is normalized to 1.
            Vector2 offset = (eventData.position - pressedAt) / MovementRange;
            if (offset.magnitude > 1f)
                offset = offset.normalized;
            horizontalAxis.Value = offset.x;
            verticalAxis.Value = offset.y * inverse;
            // The callback may clear itself, so it is taken first.
            Action changed = onChanged;
            if (changed != null)
                changed();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            horizontalAxis.Value = 0f;
            verticalAxis.Value = 0f;
        }
    }
}
