// Stand-in for the Gofive HSM library: PDF encryption done with PDFsharp instead of the HSM.
using Gofive.Hsm.Core.Interfaces;
using PdfSharp.Pdf.IO;

namespace Gofive.Hsm.Core;

/// <summary>Encrypts PDFs with PDFsharp's standard security handler.</summary>
public class PdfEncrypter : IPdfEncrypter
{
    /// <inheritdoc />
    public byte[] Encrypt(string filePath, string userPassword, string ownerPassword)
    {
        using var document = PdfReader.Open(filePath, PdfDocumentOpenMode.Modify);
        var security = document.SecuritySettings;
        security.UserPassword = userPassword;
        security.OwnerPassword = ownerPassword;
        using var output = new MemoryStream();
        document.Save(output, false);
        return output.ToArray();
    }
}
