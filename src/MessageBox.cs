using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kill feed: the newest message goes on the last line and older ones move up one line.
/// </summary>
public class MessageBox : MonoBehaviour
{
    public Text[] lines;

    public void AddMessage(string name, string message, Color colour)
    {
        for (int i = 0; i < lines.Length - 1; i++)
        {
            lines[i].text = lines[i + 1].text;
            lines[i].color = lines[i + 1].color;
        }
        lines[lines.Length - 1].text = name + message;
        lines[lines.Length - 1].color = colour;
    }

    public void ClearMessages()
    {
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].text = string.Empty;
        }
    }
}
