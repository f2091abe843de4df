// Stand-in for the Google Play Games plugin (not the real one): sign-in always fails.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }
}
