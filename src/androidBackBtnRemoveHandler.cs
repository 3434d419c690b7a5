/*
 * Pairs a handler with the action that removes it; remove() passes the stored handler to that
 * action.
 */
using System;

public class androidBackBtnRemoveHandler
{
	Action<IAndroidBackBtnHandler> removeAction;

	public IAndroidBackBtnHandler handler { get; private set;}

	public androidBackBtnRemoveHandler(IAndroidBackBtnHandler handler, Action<IAndroidBackBtnHandler> removeAction)
	{
		this.handler = handler;
		this.removeAction = removeAction;
	}

	public void remove()
	{
		removeAction(handler);
	}
}
