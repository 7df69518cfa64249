/*
 * Abstract base that gives shop screens a prefab, a root shop, and show and enable hooks.
 */
using UnityEngine;

public abstract class ShopBase : MonoBehaviour
{
    public GameObject prefab;
    public ShopBase rootShop;
    
    public abstract void EnableShopWindow(bool b);
    public abstract void Show();
}
