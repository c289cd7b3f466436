/*
 * Contract for importing files into an iTunes library: each file is paired with its iPod Track, a
 * playlist can be chosen by name, and CanImport reports whether importing is available.
 */
namespace LormeMex.Export
{
    using LormeMex.Parsers.iTunesDB;
    using System.Runtime.CompilerServices;

    public interface IITunesImporter
    {
        void FinishImport();
        void ImportFile(string filePath, Track iPodTrack);
        void SetActivePlaylist(string playlistName);

        bool CanImport { get; }
    }
}
