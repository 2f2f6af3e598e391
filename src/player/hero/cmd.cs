// Ids of the hero requests HeroSystem sends (see MessageId).
public enum cmd
{
    HeroSaveFeature = (int)MessageId.HeroSaveFeature,
    HeroResetFeature = (int)MessageId.HeroResetFeature,
    UseItemExpBook = (int)MessageId.UseItemExpBook,
}
