/// <summary>
/// Returns two fixed strings: a store page link and a support contact.
/// </summary>
public static class StoreURLS
{
    public static string StoreString()
    {
        return "https://play.google.com/store/apps/developer?id=Example+Studio";
    }

    public static string HelpReference()
    {
        return "support@example.com";
    }
}
