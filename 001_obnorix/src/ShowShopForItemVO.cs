/// <summary>
/// Carries a book's pack index, title, description, bookId, book_iap_id and a float price; the
/// constructor copies its six arguments, in order, into the fields of the same names.
/// </summary>
public class ShowShopForItemVO
{
    public int packIndex;
    public string bookTitle;
    public string bookDescription;

    public string bookId;
    public string book_iap_id;
    public float  bookPrice;

    public ShowShopForItemVO(int packIndex, string bookTitle, string bookDescription, string bookId, string book_iap_id, float bookPrice)
    {
        this.packIndex = packIndex;
        this.bookTitle = bookTitle;
        this.bookDescription = bookDescription;
        this.bookId   = bookId;
        this.book_iap_id = book_iap_id;
        this.bookPrice = bookPrice;
    }
}
