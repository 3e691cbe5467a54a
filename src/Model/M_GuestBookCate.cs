/*
 * Holds a category's name and NeedLog value, and IsNull is set when no category row matched.
 */
namespace EvreTix.Model
{
    public class M_GuestBookCate
    {
        public string CateName { get; set; }
        public int NeedLog { get; set; }
        public bool IsNull { get; set; }
    }
}
