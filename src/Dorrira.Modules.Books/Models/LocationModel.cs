/*
 * Declares an empty public model class for locations, with no members.
 */
namespace Dorrira.Modules.Books.Models
{
    public class LocationModel
    {
    }
}
