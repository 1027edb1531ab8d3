/*
 * A selectable validation kind for profiles, holding only an identifier and a name.
 */
using MobileScan.Interfaces;

namespace MobileScan.Models
{
    public class XmlProfileValidation : IProfileValidation
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
