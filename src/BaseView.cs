/*
 * Base class for UI views. ShowView and HideView switch the GameObject's active state. Log prints
 * with the object's name only when logView is set. The empty virtual Unity callbacks give
 * subclasses methods to override.
 */
using UnityEngine;

public class BaseView : MonoBehaviour
{
    public bool logView;

    public virtual void Awake()
    { }

    public virtual void Start()
    { }

    public virtual void OnEnable()
    { }

    public virtual void OnDisable()
    { }

    public virtual void Update()
    { }

    public void Log(string message)
    {
        if (logView)
            Debug.Log(this.transform.name + " -> " + message);
    }

    public virtual void ShowView()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// The message is ignored here, so this behaves like the parameterless ShowView.
    /// </summary>
    public virtual void ShowView(string message)
    {
        this.gameObject.SetActive(true);
    }

    public virtual void HideView()
    {
        this.gameObject.SetActive(false);
    }
}
