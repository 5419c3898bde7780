/*
 * Base for lazily redrawn views. MarkDirty flags a redraw that Update applies once. While the
 * object is inactive, MarkDirty redraws at once, because Update does not run then.
 */
using UnityEngine;

public abstract class ContextView : MonoBehaviour, IContextView {

	protected bool IsDirty;
	protected abstract void UpdateState();

	
	public void MarkDirty()
	{
		IsDirty = true;
		if(gameObject != null && !gameObject.activeSelf)
        {
            UpdateState();
        }
	}

	protected virtual void Update()
	{
		if(IsDirty)
		{
			UpdateState();
			IsDirty = false;
		}
	}
		
	public void BindWith(IContext _context)
	{
		_context.SubscribeView(this);
		MarkDirty();
	}

}
