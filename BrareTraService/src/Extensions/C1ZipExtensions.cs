/*
 * Adds the given files to the zip archive at the path string within a single open and close batch.
 */
using C1.C1Zip;

namespace BrareTraService.Extensions {

  public static class C1ZipExtensions {

    public static void Compression(this string path, params string[] files) {
      var zip = new C1ZipFile(path);
      zip.OpenBatch();
      foreach (var f in files) {
        zip.Entries.Add(f);
      }
      zip.CloseBatch();
    }

  }
}
