// Stand-in for the Google Play Games plugin (not the real one): sign-in always fails.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }
}
