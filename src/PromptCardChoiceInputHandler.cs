/*
 * Input handler for while the card choice menu is showing: zooming and clicking are limited to the
 * menu's own copies, and clicks are passed to CardMenuSystem.
 */
using Launchie;
using UnityEngine;

public class PromptCardChoiceInputHandler:InputHandler
{
	AppUi ui;
	bool mCancellable;
	
	public PromptCardChoiceInputHandler(AppUi aui, object data, PromptCallback callback, bool cancellable)
	{
		ui = aui;
		mCancellable = cancellable;
	}
	
	public override bool IsZoomable(CardScript cs)
	{
		return ui.cardMenuSystem.IsSelectableGameObject(cs.gameObject);
	}

	public override bool CardClicked(CardScript cs)
	{
		return ui.cardMenuSystem.CardClicked(cs);
	}

	public override void OnGui()
	{
	}
	public override void OnPush()
	{
	}
	public override void OnPop()
	{
	}
}
