// Hook ids of GuideManager.InvokeAction/SetAction.
public enum GuideAction
{
    OnBattleEnd,
}
