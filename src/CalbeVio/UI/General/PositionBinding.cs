/*
 * Keeps a RectTransform's anchored position in step with two floats from the older
 * DataBindingManager, stored under the bound key plus ".x" and ".y". It listens for changes on the
 * base key and re-reads both floats on each notification. The listener is dropped when the key is
 * replaced or the object is destroyed.
 */
namespace CalbeVio.UI.General
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBinding;
    using UnityEngine;

    public class PositionBinding : MonoBehaviour
    {
    	private RectTransform RectTransform;

    	public string DataBindingKey;

    	private void Awake()
    	{
    		RectTransform = GetComponent<RectTransform>();
    	}

    	public void UpdateBinding(string newBindingKey)
    	{
    		DisconnectChangeListener(DataBindingKey);

    		ConnectChangeListener(newBindingKey);

    		// The key is stored before UpdatePosition, which reads this field rather than the
    		// argument.
    		DataBindingKey = newBindingKey;

    		UpdatePosition();
    	}

    	// Use this for initialization
    	private void Start()
    	{
    		ConnectChangeListener(DataBindingKey);

    		UpdatePosition();
    	}

    	private void Destroy()
    	{
    		DisconnectChangeListener(DataBindingKey);
    	}

    	private void OnDestroy()
    	{
    		Destroy();
    	}

    	private void SetPosition(float x, float y)
    	{
    		// Y is negated, so bound values (10, 20) give anchoredPosition (10, -20), placing the
    		// element below its anchor.
    		RectTransform.anchoredPosition = new Vector2(x, -y);
    	}

    	private void UpdatePosition()
    	{
    		IDataBinding<float> binding = null;
    		IDataBinding<float> binding2 = null;

    		if (!string.IsNullOrEmpty(DataBindingKey))
    		{
    			binding = DataBindingManager.Instance.GetFloatBinding(DataBindingKey + ".x");
    			binding2 = DataBindingManager.Instance.GetFloatBinding(DataBindingKey + ".y");
    		}

    		// The position stays unchanged when the key is empty or either sub-binding is missing.
    		if (binding != null && binding2 != null)
    		{
    			var x = binding.DataValue;
    			var y = binding2.DataValue;
    			SetPosition(x, y);
    		}
    	}

    	#region Connection helpers

    	private void ConnectChangeListener(string dataBindingKey)
    	{
    		if (!string.IsNullOrEmpty(dataBindingKey))
    		{
    			// Removing first keeps a repeat connect for the same key from registering
    			// UpdatePosition twice.
    			DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, UpdatePosition);
    			DataBindingManager.Instance.AddOnDataChanged(dataBindingKey, UpdatePosition);
    		}
    	}

    	private void DisconnectChangeListener(string dataBindingKey)
    	{
    		// No removal is attempted while the manager singleton reports it is quitting.
    		if (!string.IsNullOrEmpty(dataBindingKey) && !Singleton<DataBindingManager>.IsQuitting)
    		{
    			DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, UpdatePosition);
    		}
    	}

    	#endregion Connection helpers
    }
}
