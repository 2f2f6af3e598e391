// Stand-in for the Google Play Games plug-in (GooglePlayGames.BasicApi.PlayGamesClientConfiguration): the client options and their builder.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        private readonly bool requestIdToken;

        private PlayGamesClientConfiguration(Builder builder)
        {
            requestIdToken = builder.HasRequestIdToken();
        }

        public bool IsRequestingIdToken
        {
            get { return requestIdToken; }
        }

        /// <summary>
        /// This builder keeps only the id-token option; the plug-in's builder has more, such as
        /// saved games and an e-mail request.
        /// </summary>
        public class Builder
        {
            private bool requestIdToken;

            public Builder RequestIdToken()
            {
                requestIdToken = true;
                return this;
            }

            internal bool HasRequestIdToken()
            {
                return requestIdToken;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
