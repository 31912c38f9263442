/*
 * Area kinds; GraphicService writes the member name, not the number, as text.
 */
namespace Graphic.Interface
{
    public enum AreaType
    {
        Prohibit,
        OutputSignal,
        Limit,
    }
}
