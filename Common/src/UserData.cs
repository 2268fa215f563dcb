/*
 * Contact name and company kept together as one saved user record.
 */
namespace Common
{
    public class UserData
    {
        public string ContactName { get; set; }
        public string Company { get; set; }
    }
}
