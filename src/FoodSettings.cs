/*
 * Stores the energy each food kind gives as editable fields of a ScriptableObject asset and maps
 * the FoodTypes enum onto them. GetFoodEnergy reads the matching field for a food, and the static
 * GetFoodType folds each plain and iced variant onto one FoodType value.
 */
using UnityEngine;

public sealed class FoodSettings : ScriptableObject {
    public int Apple = 10;
    public int Apple_ice = 10;
    public int Banana = 10;
    public int Banana_ice = 10;
    public int Banan = 10;
    public int Blackberry = 10;
    public int Blackberry_ice = 10;
    public int Cherry = 10;
    public int Cherry_ice = 10;
    public int Orange = 10;
    public int Orange_ice = 10;
    public int Watermelon = 10;
    public int Watermelon_ice = 10;
    public int Hamburger = 100;

    /// <summary>
    /// Returns the field matching the given kind. None, and any value outside the listed cases,
    /// yields 1 rather than 0. Example: with the defaults, Apple_ice gives 10 and Hamburger gives
    /// 100.
    /// </summary>
    public int GetFoodEnergy(FoodTypes type) {
        switch (type) {
        case FoodTypes.Apple:
            return Apple;
        case FoodTypes.Apple_ice:
            return Apple_ice;
        case FoodTypes.Banana:
            return Banana;
        case FoodTypes.Banana_ice:
            return Banana_ice;
        case FoodTypes.Blackberry:
            return Blackberry;
        case FoodTypes.Blackberry_ice:
            return Blackberry_ice;
        case FoodTypes.Cherry:
            return Cherry;
        case FoodTypes.Cherry_ice:
            return Cherry_ice;
        case FoodTypes.Orange:
            return Orange;
        case FoodTypes.Orange_ice:
            return Orange_ice;
        case FoodTypes.Watermelon:
            return Watermelon;
        case FoodTypes.Watermelon_ice:
            return Watermelon_ice;
        case FoodTypes.Hamburger:
            return Hamburger;
        default:
            return 1;
        }
    }

    /// <summary>
    /// Members after None take implicit values 1 to 13 in declaration order, so inserting a member
    /// renumbers every later one.
    /// </summary>
    public enum FoodTypes {
        None = 0,
        Apple,
        Apple_ice,
        Banana,
        Banana_ice,
        Blackberry,
        Blackberry_ice,
        Cherry,
        Cherry_ice,
        Orange,
        Orange_ice,
        Watermelon,
        Watermelon_ice,
        Hamburger
    }

    /// <summary>
    /// Plain and iced variants share one result, e.g. Cherry and Cherry_ice both give
    /// FoodType.Cherry. None and unlisted values give FoodType.None.
    /// </summary>
    public static FoodType GetFoodType(FoodTypes foodTypes) {
        switch (foodTypes) {
        case FoodTypes.Apple:
        case FoodTypes.Apple_ice:
            return FoodType.Apple;
        case FoodTypes.Banana:
        case FoodTypes.Banana_ice:
            return FoodType.Banana;
        case FoodTypes.Blackberry:
        case FoodTypes.Blackberry_ice:
            return FoodType.Blackberry;
        case FoodTypes.Cherry:
        case FoodTypes.Cherry_ice:
            return FoodType.Cherry;
        case FoodTypes.Orange:
        case FoodTypes.Orange_ice:
            return FoodType.Orange;
        case FoodTypes.Watermelon:
        case FoodTypes.Watermelon_ice:
            return FoodType.Watermelon;
        case FoodTypes.Hamburger:
            return FoodType.Hamburger;
        default:
            return FoodType.None;
        }
    }

}
