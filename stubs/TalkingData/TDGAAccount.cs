// Stand-in for the TalkingData game analytics SDK (TDGAAccount): the account id is kept; nothing is sent.
public class TDGAAccount
{
    public string accountId;

    public static TDGAAccount SetAccount(string accountId)
    {
        return new TDGAAccount { accountId = accountId };
    }
}
