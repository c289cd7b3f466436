/*
 * Button sets for a confirmation prompt; OkCancel is 0, so an unset field reads as OK plus Cancel.
 */
namespace LormeMex.CommonEnum
{
    public enum ConfirmButtonType
    {
        OkCancel,
        Ok,
        None
    }
}
