/*
 * Food kinds, which for now hold only the Default value.
 */
namespace AquariumEngine
{
    public enum FoodType
    {
        Default
    }
}
