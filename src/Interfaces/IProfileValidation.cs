/*
 * A profile validation with Id and Name, whose JSON handling goes through
 * ProfileValidationConverter.
 */
using MobileScan.Converters;
using Newtonsoft.Json;

namespace MobileScan.Interfaces
{
    [JsonConverter(typeof(ProfileValidationConverter))]
    public interface IProfileValidation
    {
        int Id { get; set; }
        string Name { get; set; }
    }
}
