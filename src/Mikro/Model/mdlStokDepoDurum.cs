/*
 * Declares an empty model class with no members.
 */
using System.Web;

namespace BraveNix.Mikro.Model
{
    public class mdlStokDepoDurum
    {
    }
}
