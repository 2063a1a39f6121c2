/*
 * One selectable game in the museum list: Init enables it from GameInfo.unlocked, SetSelection
 * shows the icon only on the matching id, and clicks on enabled items raise a click event and call
 * onMuseumItemClick with id.
 */
using UnityEngine;

public class MuseumGameItem : MonoBehaviour
{
    public static System.Action<int> onMuseumItemClick;

    public int id;
    public UI2DSprite statusIcon;
    public bool isEnable;

    private bool isSelected;

    public void Init(GameInfo info)
    {
        // A null info leaves isEnable as set in the scene.
        if (info != null)
        {
            isEnable = info.unlocked;
            if (isEnable)
            {
                this.statusIcon.sprite2D = ScreenMuseum.current.unlockedSprite;
            }
        }
    }

    public void SetSelection(int id)
    {
        if (this.isEnable)
        {
            this.statusIcon.enabled = id == this.id;

        }
    }

    public void OnClick()
    {
        if (!isEnable) return;
        EventAggregator.CallEvent(ESlotEvent.SlotEventButtonClick, null);
        if (onMuseumItemClick != null)
            onMuseumItemClick (id);

    }
}
