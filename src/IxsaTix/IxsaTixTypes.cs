/*
 * Declares the message types of a SOAP service exchange: request and response wrappers around
 * LizenzStrings and UpdateAuthority. The Order values fix the element order in the serialized
 * body, so changing them changes what is written and what is expected back.
 */
namespace MobileScan.IxsaTix
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class LizenzStrings
    {
        /// <summary>
        /// Orders 0 to 7 set the XML element order of the record; a new member needs its own Order
        /// value after these.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LizKey { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MacAddress { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ProgrammBez { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Version { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Fehler { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string UID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string LizStringA { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Lizenznehmer { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class UpdateAuthority
    {
    }

    [System.Xml.Serialization.SoapTypeAttribute("LizenzStrings", Namespace="http://tempuri.org/")]
    public partial class LizenzStrings1
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLizenzStrings", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLizenzStringsRequest
    {
        /// <summary>
        /// The field name becomes the element name inside the GetLizenzStrings wrapper, so renaming
        /// it changes the message.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LizenzStrings lizenzStrings;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLizenzStringsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLizenzStringsResponse
    {
        /// <summary>
        /// Read back from inside the GetLizenzStringsResponse wrapper, where the element is named
        /// GetLizenzStringsResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LizenzStrings GetLizenzStringsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUpdateAuthority", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetUpdateAuthorityRequest
    {
        /// <summary>
        /// UpdateAuthority has no members, so this body element carries no data of its own.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public UpdateAuthority updateAuthority;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUpdateAuthorityResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetUpdateAuthorityResponse
    {
        /// <summary>
        /// Like the request, this carries an empty UpdateAuthority element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public UpdateAuthority GetUpdateAuthorityResult;
    }
}
