// Holder of the RPC_Request ids that ItemSystem, MailSystem, OperationSystem and PaymentSystem send (see MessageId).
public static class SprotoRpc
{
    public enum RPC_Request
    {
        openpacket = (int)MessageId.UseItemChest,
        openrandompacket = (int)MessageId.UseItemChestRandom,
        purchase = (int)MessageId.BuyGoods,
        mailbox = (int)MessageId.LoadMail,
        mailboxrvc = (int)MessageId.MailReceive,
        pushtoken = (int)MessageId.PushRegister,
        prepay = (int)MessageId.CreatePayOrder,
        paypoduct = (int)MessageId.PayProduct,
    }
}
