/*
 * Abstract base for screens that a manager initialises once and then shows, hides or closes.
 */
using UnityEngine;

public abstract class IWindow : MonoBehaviour {
    public abstract void Init();
    public abstract void Show();
    public abstract void Hide();
    public abstract void OnClose();
}
