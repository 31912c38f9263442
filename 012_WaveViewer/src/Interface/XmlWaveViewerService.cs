using System.Xml.Linq;

namespace WaveViewer.Interface
{
    /// <summary>
    /// xmlをインポートして、波形ビュワーをセットアップするサービス
    /// </summary>
    public class XmlWaveViewerService
    {
        /// <summary>
        /// Kept for a per-class code, and not read anywhere in this class.
        /// </summary>
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.XmlWaveViewerService;

        /// <summary>
        /// <see cref="XmlWaveViewerService"/>の新しいインスタンスを作り出す
        /// </summary>
        public XmlWaveViewerService()
        {
        }

        /// <summary>
        /// xmlからインポートします
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void Import(XDocument doc)
        {
        }
    }
}
