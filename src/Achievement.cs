/*
 * Base for achievement components: each subclass's init fills description, shop view and
 * achieveAble, and isAchieved tests its condition on every call.
 */
using UnityEngine;


public abstract class Achievement : MonoBehaviour
{
    
    protected string description;
    protected ShopViewHandler.ViewType shop;
    protected bool achieveAble = true;

    public abstract void init();
    public abstract bool isAchieved();

    public string getDescription()
    {
        return description;
    }

    public bool isAchieveAble()
    {
        return achieveAble;
    }

    public ShopViewHandler.ViewType getShop()
    {
        return shop;
    }
}
