// Stand-in for the Gofive HSM library: the PDF encryption contract.
namespace Gofive.Hsm.Core.Interfaces;

/// <summary>Encrypts a PDF with a user and an owner password.</summary>
public interface IPdfEncrypter
{
    /// <summary>Returns the bytes of the PDF at <paramref name="filePath"/>, encrypted.</summary>
    byte[] Encrypt(string filePath, string userPassword, string ownerPassword);
}
