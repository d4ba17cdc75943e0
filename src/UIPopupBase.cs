/*
 * Marks popup screens; it adds nothing to UIBase.
 */
namespace FYUI
{
    public class UIPopupBase : UIBase
    {
    }
}
