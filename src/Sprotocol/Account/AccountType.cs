// Login account kind; SettingSave.AccountType holds the number (AccountSystem: 0 local, 1 Facebook, 2 Google Play).
public enum AccountType
{
    Local = 0,
    Facebook = 1,
    GooglePlay = 2,
}
