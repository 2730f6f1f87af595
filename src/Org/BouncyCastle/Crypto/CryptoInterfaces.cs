using Org.BouncyCastle.Math;

namespace Org.BouncyCastle.Crypto
{
    /// <summary>
    /// Interface that a public/private key pair generator should conform to.
    /// </summary>
    public interface IAsymmetricCipherKeyPairGenerator
    {
        /// <summary>
        /// Parameters are supplied through Init before GenerateKeyPair is called.
        /// </summary>
        void Init(KeyGenerationParameters parameters);

        AsymmetricCipherKeyPair GenerateKeyPair();
    }

    /// <summary>
    /// The basic interface that basic Diffie-Hellman implementations conform to.
    /// </summary>
    public interface IBasicAgreement
    {
        void Init(ICipherParameters parameters);

        /// <summary>
        /// The field size gives the byte length that the agreed value fits in.
        /// </summary>
        int GetFieldSize();

        /// <summary>
        /// Returns the shared secret as an integer computed from the other party's public key.
        /// </summary>
        BigInteger CalculateAgreement(ICipherParameters pubKey);
    }

    /// <summary>
    /// Operators that reduce their input to a single block return an object of this type.
    /// </summary>
    public interface IBlockResult
    {
        byte[] Collect();

        /// <summary>
        /// Writes the result into an existing buffer starting at offset.
        /// </summary>
        int Collect(byte[] destination, int offset);
    }

    /// <summary>
    /// Interface for classes implementing the Digital Signature Algorithm.
    /// </summary>
    public interface IDsa
    {
        string AlgorithmName { get; }

        /// <summary>
        /// The same object signs or verifies depending on forSigning. Signing takes a private key
        /// and verifying takes a public key.
        /// </summary>
        void Init(bool forSigning, ICipherParameters parameters);

        BigInteger[] GenerateSignature(byte[] message);

        /// <summary>
        /// r and s are the two signature integers returned by GenerateSignature.
        /// </summary>
        bool VerifySignature(byte[] message, BigInteger r, BigInteger s);
    }

    /// <summary>
    /// Base interface for operators that serve as stream-based signature calculators.
    /// </summary>
    public interface ISignatureFactory
    {
        object AlgorithmDetails { get; }

        /// <summary>
        /// Each calculator is a separate instance for one signing pass.
        /// </summary>
        IStreamCalculator CreateCalculator();
    }
}
