using seldeDor.utils;
using System;
using System.Threading.Tasks;

namespace seldeDor.DependencyServices
{
    /// <summary>
    /// Platform file access; paths and save locations differ between Android and iOS.
    /// </summary>
    public interface IZalnolix_FileManagment
    {
        string ApplicationDirectory { get; }

        /// <summary>
        /// Öffnet einen Array aus Bytes als PDF Datei und zeigt es an
        /// </summary>
        /// <param name="bytes">Array of Bytes</param>
        /// <param name="fileNameWithoutExtention">Filename without Ext (important for ios render)</param>
        void OpenPDF(byte[] bytes, string fileNameWithoutExtention);

        /// <summary>
        /// Saves a Image async (Android: Directory Picture / iOS Document)
        /// </summary>
        /// <param name="data">Bild</param>
        /// <param name="folder">Folder</param>
        /// <param name="filename">Filename with Extension</param>
        /// <returns>Successful</returns>
        Task<bool> SaveArrayAsync(byte[] data, string folder, string filename);

        /// <summary>
        /// Löscht eine Datei aus dem übergebenem Ordner
        /// </summary>
        /// <param name="folder">Ordner</param>
        /// <param name="filename">Dateiname mit Ext</param>
        /// <returns>successful</returns>
        bool DelteFile(string folder, string filename);

        /// <summary>
        /// Clears Folder (IOS / Android)
        /// </summary>
        /// <param name="folder"></param>
        void ClearSpecialFolder(SpecialFolder folder);
    }
}
