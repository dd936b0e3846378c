/*
 * Turns a click on one editor grid cell into a new picture for that cell and a call to
 * LEController.SetGridBlock with the serialized row and column. The selected block ID, read from
 * the LEController singleton, picks one of four paths. Bubble and cage show or hide a 0.7-alpha
 * overlay on a child named "Image", based on the cell's status read before SetGridBlock runs.
 * Block 14 and the macaroon range pick a topping sprite from the count text, and every other ID
 * replaces the button's own sprite. Clear resets the visuals only.
 */
using CandyCrew.GamePlay;
using UnityEngine;
using UnityEngine.UI;

public class GridButtonScript : MonoBehaviour
{
    [SerializeField] private int row;
    [SerializeField] private int column;

    private void Start()
    {
        // The listener is added in Start, so clicks register only once the object has started; row
        // and column must be set in the inspector because nothing here assigns them.
        GetComponent<Button>().onClick.AddListener(ButtonGridCell);
    }

    private void ButtonGridCell()
    {
        // The path is built from the selected ID's entry in BlockTypeNames and loaded on every
        // click, even on macaroon paths that may use a topping sprite instead.
        Sprite sp = Resources.Load<Sprite>("Sprites/Blocks/" + SingletonBehaviour<LEController>.instance.BlockTypeNames[SingletonBehaviour<LEController>.instance.SelectedBlockID]);
        if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.Bubble)
        {
            Image bubbleImage = transform.Find("Image").GetComponent<Image>();
            // Status is read before SetGridBlock at the end, so true means the cell had a bubble
            // before this click; the overlay is then hidden by alpha 0 rather than by removing its
            // sprite.
            if(SingletonBehaviour<LEController>.instance.GetGridBubbleStatus(row, column))
                bubbleImage.color = new Color(1f, 1f, 1f, 0f);
            else
            {
                bubbleImage.sprite = sp;
                bubbleImage.color = new Color(1f, 1f, 1f, 0.7f);
            }
        }
        else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.Cage)
        {
            Image cageImage = transform.Find("Image").GetComponent<Image>();
            if(SingletonBehaviour<LEController>.instance.GetGridCageStatus(row, column))
                cageImage.color = new Color(1f, 1f, 1f, 0f);
            else
            {
                cageImage.sprite = sp;
                cageImage.color = new Color(1f, 1f, 1f, 0.7f);
            }
        }
        else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == 14 || (SingletonBehaviour<LEController>.instance.SelectedBlockID >= (int)BlockNames.MacaroonYellow && SingletonBehaviour<LEController>.instance.SelectedBlockID <= (int)BlockNames.MacaroonOrange))
        {
            string topCountStr = SingletonBehaviour<LEController>.instance.MacaronToppingCountText.text;
            // Count text "0" gives the plain block sprite, and "1" to "4" map to array indexes 0
            // to 3, so text "3" picks index 2; any other text leaves topCount at -1 and changes no
            // sprite, yet SetGridBlock still runs.
            if(topCountStr == "0")
                GetComponent<Image>().sprite = sp;
            else
            {
                int topCount = -1;
                if(topCountStr == "1")
                    topCount = 0;
                else if(topCountStr == "2")
                    topCount = 1;
                else if(topCountStr == "3")
                    topCount = 2;
                else if(topCountStr == "4")
                    topCount = 3;

                if(topCount > -1)
                {
                    if(SingletonBehaviour<LEController>.instance.SelectedBlockID == 14)
                        GetComponent<Image>().sprite = SingletonBehaviour<LEController>.instance.MacaronToppingSprites[topCount];
                    else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.MacaroonYellow)
                        GetComponent<Image>().sprite = SingletonBehaviour<LEController>.instance.MacaronToppingYellowSprites[topCount];
                    else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.MacaroonBlue)
                        GetComponent<Image>().sprite = SingletonBehaviour<LEController>.instance.MacaronToppingBlueSprites[topCount];
                    else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.MacaroonRed)
                        GetComponent<Image>().sprite = SingletonBehaviour<LEController>.instance.MacaronToppingRedSprites[topCount];
                    else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.MacaroonGreen)
                        GetComponent<Image>().sprite = SingletonBehaviour<LEController>.instance.MacaronToppingGreenSprites[topCount];
                    else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.MacaroonPurple)
                        GetComponent<Image>().sprite = SingletonBehaviour<LEController>.instance.MacaronToppingPurpleSprites[topCount];
                    else if(SingletonBehaviour<LEController>.instance.SelectedBlockID == (int)BlockNames.MacaroonOrange)
                        GetComponent<Image>().sprite = SingletonBehaviour<LEController>.instance.MacaronToppingOrangeSprites[topCount];
                }
            }
        }
        else
        {
            GetComponent<Image>().sprite = sp;
        }

        SingletonBehaviour<LEController>.instance.SetGridBlock(row, column);
    }

    public void Clear()
    {
        // The overlay is hidden by alpha only, so its last bubble or cage sprite stays assigned.
        GetComponent<Image>().sprite = null;
        Image bubbleImage = transform.Find("Image").GetComponent<Image>();
        bubbleImage.color = new Color(1f, 1f, 1f, 0f);
    }
}
