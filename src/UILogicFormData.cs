/*
 * Controls one entry of an item list: name, description, price, level text, selection colors and a
 * button area. The button area is one of five visual states. SetItemListBtn picks the state, and
 * SetBtnSprites switches the button's sprites and labels on or off to match. For None and Max it
 * also replaces the button's click handler with UC.Wait; for the other states it leaves the
 * handler already assigned to the button.
 */
using UnityEngine;

public class UILogicFormData : MonoBehaviour {
    public enum ItemListBtnState{
        None, Buy , Upgrade, Max ,Get
    }
    [SerializeField]
    private UILabel mName;
    [SerializeField]
    private UILabel mNameBg;
    [SerializeField]
    private UILabel Content;
    [SerializeField]
    private UISprite mBG;
    [SerializeField]
	public Transform mBtn;
    [SerializeField]
    private UISprite mBtnBg;
    [SerializeField]
    private UISprite mBtnGet;
    [SerializeField]
    private UISprite mBtnBuy;
    [SerializeField]
    private UISprite mBtnUpgrade;
    [SerializeField]
    private UILabel mPrice;
    [SerializeField]
    private UISprite mEquipped;
    [SerializeField]
    private UISprite mMax;
    [SerializeField]
    private UISprite mTip;
    [SerializeField]
    private UILabel mLv;

    void SetBtnSprites(bool isShowBg,bool isShowGet ,bool isShowBuy,bool isShowUpgrade ,bool isShowPrice,bool isShowEquipped,bool isShowMax, bool isShowTip){
        mBtnBg.enabled = isShowBg;
        mBtnGet.enabled = isShowGet;
        mBtnBuy.enabled = isShowBuy;
        mBtnUpgrade.enabled = isShowUpgrade;
        mPrice.enabled = isShowPrice;
        mEquipped.enabled = isShowEquipped;
        mMax.enabled = isShowMax;
        mTip.enabled = isShowTip;
    }

    /// <summary>
    /// Only Get shows the tip sprite, and only Buy and Upgrade show the price. No state turns on
    /// mEquipped, so SetEquipped has to be called after SetItemListBtn to show it.
    /// </summary>
    void SetBtnStatus(ItemListBtnState state){
        switch (state)
        {
            case ItemListBtnState.None: SetBtnSprites(false, false, false, false, false, false, false, false);break;
            case ItemListBtnState.Get: SetBtnSprites(true, true, false, false, false, false, false, true); break;
            case ItemListBtnState.Buy: SetBtnSprites(true, false, true, false, true, false, false, false); break;
            case ItemListBtnState.Upgrade: SetBtnSprites(true, false, false, true, true, false, false, false); break;
            // Max hides the button background and shows only the max sprite.
            case ItemListBtnState.Max: SetBtnSprites(false, false, false, false, false, false, true, false); break;
        }
    }

    public void SetExplanation(string exp){
        Content.text = exp;
    }
    public void SetName(string name){
        mName.text = name;
        mNameBg.text = name;
    }

    public void SetPrice(TypeOfPrice idx , int num){
        // The label is the text UC returns for the price type followed by the number, with no
        // separator.
        mPrice.text = UC.PriceTypeToLabelEmotionString(idx) + num.ToString();
    }

    public void SetEquipped(bool _isEquipped){
        mEquipped.enabled = _isEquipped;
    }

    public void SetItemListBtn(ItemListBtnState state) {
        SetBtnStatus(state);
        // The buy, upgrade and get states keep the button's current handler; None and Max make
        // clicks do nothing.
        if(state != ItemListBtnState.Buy && state != ItemListBtnState.Upgrade && state != ItemListBtnState.Get) {
            UIEventListener.Get(mBtn.gameObject).onClick = UC.Wait;
        }
    }

    public void SetItemSelected(bool isSelected, Color backgroungColor, Color nameColor1, Color nameColor2, Color nameEffectColor1, Color nameEffectColor2, Color priceSelectedColor, Color priceSelectedEffectColor, Color priceUnSelectedColor, Color priceUnSelectedEffectColor) {
        // Only the price colors depend on isSelected; the name and background colors are applied
        // as given in both cases.
        if(isSelected) {
            mPrice.color = priceSelectedColor;
            mPrice.effectColor = priceSelectedEffectColor;
        } else {
            mPrice.color = priceUnSelectedColor;
            mPrice.effectColor = priceUnSelectedEffectColor;
        }
        mName.color = nameColor1;
        mName.effectColor = nameEffectColor1;
        mNameBg.color = nameColor2;
        mNameBg.effectColor = nameEffectColor2;
        mBG.color = backgroungColor;
    }

    public void SetLv(int curLv, int maxLv) {
        // A maxLv of 0 blanks the level text. Otherwise it reads current over max, for example 3
        // and 10 give "3/10".
        if(maxLv == 0) {
            mLv.text = string.Empty;
        } else {
            mLv.text = curLv.ToString() + "/" + maxLv.ToString();
        }
    }
}
