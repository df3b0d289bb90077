/*
 * Shows a progress bar for a list of WWW downloads and recomputes the average of their progress
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlertDownload : MonoBehaviour
{
    public UISlider barProgress;
    public UILabel barValue;

    public UILabel lbTip;

    private List<WWW> wwwList;

    private void Start()
    {
        lbTip.text = Strings.staticDownloadPleaseWait;
    }

    private void Update()
    {
        float sumProcess=0;
        float count=0;
        if (wwwList != null)
        {
            for (int i = 0; i < wwwList.Count; i++)
            {
                sumProcess += wwwList[i].progress;
                count++;
            }
        }
        // Uses the mean of the entries, e.g. 0.5 and 1.0 give 0.75, shown as "75.00%". With no
        // list, or an empty one, the bar shows 0.
        float cur = count > 0 ? sumProcess / count : 0f;
        SetProcess(cur);
    }

    public void Show(List<WWW> in_wwwList)
    {
        wwwList = in_wwwList;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Deactivates only when the list passed to Show is empty; otherwise the box stays up.
        if (wwwList.Count == 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void SetProcess(float v)
    {
        barProgress.sliderValue = v;
        barValue.text = (v * 100).ToString("#0.00") + "%";
    }
}
