/*
 * A validation kind with only an identifier and a name; FieldDefinition checks for this type to
 * add the ESR fields.
 */
using MobileScan.Interfaces;

namespace MobileScan.Models
{
    public class EsrProfileValidation : IProfileValidation
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
