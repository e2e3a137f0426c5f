// Stands in for the reward service's binding: the state of its button, which a completed mission
// badges and a click returns to plain; each call is written to the console.
using System;

public static class GiftizBinding
{
	public enum GiftizButtonState
	{
		BUTTON_STATE_INVISIBLE,
		BUTTON_STATE_NAKED,
		BUTTON_STATE_BADGE,
		BUTTON_STATE_ATTENTION
	}

	public static GiftizButtonState giftizButtonState = GiftizButtonState.BUTTON_STATE_NAKED;

	public static void buttonClicked()
	{
		Console.WriteLine("Reward service: buttonClicked");
		giftizButtonState = GiftizButtonState.BUTTON_STATE_NAKED;
	}

	public static void missionComplete()
	{
		Console.WriteLine("Reward service: missionComplete");
		giftizButtonState = GiftizButtonState.BUTTON_STATE_BADGE;
	}
}
