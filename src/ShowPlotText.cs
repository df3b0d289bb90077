/*
 * Typewriter text. After beginShowContent is set, FixedUpdate appends the next character of
 * content on every timeDuration-th tick and sets hasFinished when the last character lands.
 * showAll writes the whole text at once and marks it finished.
 */
#region

using UnityEngine;

#endregion

public class ShowPlotText : MonoBehaviour
{
    public UILabel contentLabel;
    public string content = string.Empty;
    public bool beginShowContent = false;
    public bool showAll = false;
    public bool hasFinished = false;
    public int timeDuration = 5;
    private int time;

    // Use this for initialization
    private void Start()
    {
        contentLabel.text = null;
    }

    private void FixedUpdate()
    {
        if (!showAll)
        {
            // timeDuration must not be zero. With 5, one character is added every fifth tick.
            if (beginShowContent && time % timeDuration == 0 && contentLabel.text.Length < content.Length)
            {
                var index = contentLabel.text.Length;
                contentLabel.text += content[index];
                // For example, with "abc" the tick that appends index 2 sets hasFinished.
                if (index == content.Length - 1)
                {
                    hasFinished = true;
                }
            }
        }
        else
        {
            hasFinished = true;
            contentLabel.text = content;
        }
        // The tick counter advances even before beginShowContent, so the first character can wait
        // up to timeDuration-1 ticks.
        time ++;
    }
}
