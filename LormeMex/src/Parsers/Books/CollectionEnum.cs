/*
 * Book collections numbered 0 to 4, with AllBooks as the default.
 */
namespace LormeMex.Parsers.Books
{
    public enum CollectionEnum
    {
        AllBooks,
        Books,
        PDFs,
        Purchased,
        Other
    }
}
