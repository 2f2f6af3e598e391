// Ids of the task, tech and ads requests TaskSystem, TechSystem and WorkerSystem send (see MessageId).
public enum Proto
{
    TaskUpdate = (int)MessageId.TaskUpdate,
    TaskReceive = (int)MessageId.TaskReceive,
    UpgradeTech = (int)MessageId.UpgradeTech,
    UpgradeTechFinish = (int)MessageId.UpgradeTechFinish,
    UpgradeTechNow = (int)MessageId.UpgradeTechNow,
    UpgradeAge = (int)MessageId.UpgradeAge,
    UpgradeAgeConfirm = (int)MessageId.UpgradeAgeConfirm,
    UpgradeAgeNow = (int)MessageId.UpgradeAgeNow,
    AdsReduceTime = (int)MessageId.AdsReduceTime,
}
