/*
 * Opens a PSD file, then reads its row count and first layer's bitmap.
 */
namespace PsdLib {
  public class TestPsd {
    public TestPsd() {
      Document doc = new Document("somefile.psd");
      int x = doc.Header.Rows;

      Layer l = (Layer)doc.Layers[0];

      Syn.Bridge.Bitmap bitmap = l.Bitmap;
    }
  }
}
