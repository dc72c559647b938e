/*
 * Shows a numbered list of choices that slides up from the bottom of the screen and reports the
 * picked index, with the caller's data, to a callback.
 */
using UnityEngine;
using Holoville.HOTween;

#region PromptChoiceInputHandler

public class PromptChoiceInputHandler : InputHandler
{
    string[] mChoices;
    PromptCallback mCallback;
    object mData;
    AppUi ui;
    string mTitle;
    public float mTweenTime;

    public PromptChoiceInputHandler(AppUi aui, string title, string[] choices, object data, PromptCallback callback)
    {
        mChoices = choices;
        mData = data;
        mCallback = callback;
        mTitle = title;
        ui = aui;
        mTweenTime = 0;
        // Tweens mTweenTime from 0 to 1 over half a second; HOTween finds it by the name string,
        // which must match the field.
        HOTween.To(this, .5f, new TweenParms().Prop("mTweenTime", 1f).Ease(EaseType.EaseInOutCubic));
    }

    public override void OnGui()
    {
        float baseTop = 500 - (mChoices.Length * 70f);
        // At mTweenTime 0 the box top is at 768, at 1 it is at baseTop; three choices give baseTop
        // 290, so halfway it sits at 529.
        float myTop = baseTop + ((768 - baseTop) * (1 - mTweenTime));
        GUILayout.BeginArea(new Rect(212, myTop, 600, 300));
        GUILayout.BeginVertical("box");
		GUILayout.Label(mTitle);

        for ( int i = 0; i < mChoices.Length; ++i )
        {
            if (GUILayout.Button((i + 1) + ": " + mChoices[i]))
            {
                ui.PopInputHandler();
                mCallback(mData, i);
                break;
            }
        }

        // Cancel reports -1 to the callback without popping this handler.
        if ( GUILayout.Button("Cancel"))
        {
            mCallback(mData, -1);
        }

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
#endregion
