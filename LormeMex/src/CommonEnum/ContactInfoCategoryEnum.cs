/*
 * Contact detail categories with fixed, non-consecutive numbers and none set to -1; a default
 * value is 0, which matches no named member.
 */
namespace LormeMex.CommonEnum
{
    public enum ContactInfoCategoryEnum
    {
        none = -1,
        Contact_PhoneNumber = 3,
        Contact_EmailAddressNumber = 4,
        Contact_StreetAddress = 5,
        Contact_Date = 12,
        Contact_IM = 13,
        Contact_URL = 22,
        Contact_RelatedName = 23
    }
}
