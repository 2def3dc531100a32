/*
 * Replaceable hooks that Integration and other code invoke at key events; the defaults log or
 * refresh GUI resource listeners. ShowMergeDialog and UpdateMergeDialog start out null, so callers
 * must check them. Integration invokes several hooks, such as OnConnectionFailed and
 * SyncAllLoginButtons, without a null check. In the editor, Integration throws if
 * ShowGiftsAndBonusesPopup or OnRubiesChanged has been set to null.
 */
using System;

public static class IntegrationCallbacks
{
	public static Action OnRubiesChanged = delegate
	{
		GuiBase.UpdateResourceListeners(ResourceType.Ruby, "Default IntegrationCallbacks.OnRubiesChanged");
	};

	public static Action ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;

	public static Action<string, string, Action, Action> ShowMergeDialog = null;

	public static Action<string> UpdateMergeDialog = null;

	public static Action SyncAllLoginButtons = delegate
	{
		UnityEngine.Debug.Log("SyncAllLoginButtons");
	};

	public static Action<string> OnLoginFailed = delegate(string s)
	{
		UnityEngine.Debug.LogError("OnLoginFailed " + s);
	};

	public static Action<string> OnConnectionFailed = delegate(string s)
	{
		UnityEngine.Debug.LogError("OnConnectionFailed " + s);
	};

	public static Action OnLoadFromBackup = delegate
	{
		UnityEngine.Debug.LogError("OnLoadFromBackup");
	};

	public static Action OnFriendsReceived = delegate
	{
		GuiBase.UpdateResourceListeners(ResourceType.Friends, "Default IntegrationCallbacks.OnFriendsReceived");
	};

	public static Action OnPaymentSystemInit = delegate
	{
		UnityEngine.Debug.LogError("OnPaymentSystemInit");
	};

	public static Action OnProgressReady = delegate
	{
		UnityEngine.Debug.LogError("OnProgressReady");
	};

	public static Action OnLiveGained = delegate
	{
	};

	public static Action<SpellKind> UpdateBoosterButton = delegate
	{
		UnityEngine.Debug.Log("UpdateBoosterButton");
	};
}
