/*
 * Shows the stored text in the assigned label while hovered and clears the label when hover ends.
 */
using UnityEngine;

namespace CultClicker.UI
{
    public class TooltipText : MonoBehaviour
    {
        public string Text;
        public UILabel Label;

        public void OnHover(bool isOver)
        {
            if(isOver)
            {
                Label.text = Text;
            }
            else
            {
                Label.text = string.Empty;
            }
        }
    }
}
