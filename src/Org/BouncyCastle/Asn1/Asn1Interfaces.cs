/*
 * Declares the ASN.1 interfaces for objects convertible to an Asn1Object and for values readable
 * as strings. It also declares parsers that expose octet-string content as a stream or yield the
 * next element of sequences, sets, tagged and application-specific objects.
 */
using System.IO;

namespace Org.BouncyCastle.Asn1
{
    public interface IAsn1Convertible
    {
        Asn1Object ToAsn1Object();
    }

    public interface IAsn1String
    {
        string GetString();
    }

    public interface Asn1OctetStringParser : IAsn1Convertible
    {
        Stream GetOctetStream();
    }

    public interface Asn1SequenceParser : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }

    public interface Asn1SetParser : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }

    public interface Asn1TaggedObjectParser : IAsn1Convertible
    {
        int TagNo { get; }

        /// <summary>
        /// The caller passes both the tag number and whether tagging is explicit.
        /// </summary>
        IAsn1Convertible GetObjectParser(int tag, bool isExplicit);
    }

    public interface IAsn1ApplicationSpecificParser : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }
}
