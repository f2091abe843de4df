// Stand-in for the MoreGamers cross-promotion banner plugin (not the real one): no banner is ever
// received, so m_bannerTexture and m_URLToOpen stay null.
using System;
using MG.Enums;
using UnityEngine;

namespace MG.Utils
{
    public class Singleton<T> where T : class, new()
    {
        public static T Instance { get; } = new T();
    }
}

namespace MG.Enums
{
    public enum BannerSize
    {
        _320x108,
        _300x250
    }
}

namespace MG.Events
{
    // Never raised here: no banner is ever received.
    public class EventBannerArgs : EventArgs
    {
        public Texture2D Image { get; private set; }

        public string ClickURL { get; private set; }
    }
}

public class MoreGamers
{
    public void banner(BannerSize size)
    {
    }
}

public static class MoreGamersListener
{
    public static readonly Texture2D m_bannerTexture = null;
    public static readonly string m_URLToOpen = null;
}
