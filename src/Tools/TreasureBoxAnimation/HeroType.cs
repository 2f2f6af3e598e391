// Hero id as a key (EditTeamController casts hero ids to it); no named values.
public enum HeroType
{
}
