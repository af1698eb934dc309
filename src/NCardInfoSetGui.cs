/*
 * Shows one card's name, icon and grade stars on NGUI widgets. A caller assigns a card instance
 * through the CHARD_INST setter. The setter stores it and, while the object is active, calls
 * Load_Gui to push the name, sprite, atlas and grade into whichever widgets are assigned. A null
 * instance blanks the widgets instead of failing.
 */
using UnityEngine;

/// <summary>
/// Class: NCardInfoSetGui
/// </summary>
public class NCardInfoSetGui : MonoBehaviour 
{
    public UILabel mLACardName;
    public UIGrid mGRGrade;
    public UISprite mSPCardIllustration;
    public UISprite mSPCardIcon;

    /// <summary>
    /// Write it through CHARD_INST, because setting this field directly refreshes nothing.
    /// </summary>
    [HideInInspector] public NCardInstance mCardInstance = null;


    #region Properties

    public NCardInstance CHARD_INST
    {
        set
        {
            mCardInstance = value;

            // While the object is inactive only the field changes, so the widgets keep their
            // previous content.
            if (gameObject.activeSelf)
                Load_Gui();
        }
    }

    #endregion

    /// <summary>
    /// Card Set Gui Setting
    /// </summary>
    void Load_Gui()
    {
        if (mLACardName != null)
        {
            string card_name = string.Empty;
            if (mCardInstance != null)
                card_name = mCardInstance.GetCardName();

            mLACardName.text = card_name;
        }

        string sprite_name = string.Empty;
        if (mCardInstance != null)
            sprite_name = mCardInstance.GetCardSpriteName();

        if (mSPCardIcon != null)
        {
            UIAtlas card_atlas = null;
            if (mCardInstance != null)
                card_atlas = mCardInstance.GetCardAtlas();

            mSPCardIcon.atlas = card_atlas;
            mSPCardIcon.spriteName = sprite_name;
        }

        if(mGRGrade != null)
        {
            int card_grade = 0;
            if (mCardInstance != null)
                card_grade = mCardInstance.GetCardGrade();

            // Grade is shown by activating the first card_grade children of the grid. With grade 3
            // and five children, children 0-2 are shown and 3-4 hidden. Grade 0 or a null card
            // hides them all.
            for (int igrade = 0; igrade < mGRGrade.transform.childCount; igrade++)
            {
                bool bGrade = false;

                if (igrade < card_grade)
                    bGrade = true;

                mGRGrade.transform.GetChild(igrade).gameObject.SetActive(bGrade);
            }

            // Lays the grid out again after the visibility changes.
            mGRGrade.Reposition();
        }
    }
}
