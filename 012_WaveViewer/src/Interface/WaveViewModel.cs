using System;
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class WaveViewModel
    {
        readonly ViewerModel model;

        public event Action UpdateRequested;
        /// <summary>
        /// CreateImage invokes this without a null check, so a handler must be subscribed first;
        /// with several handlers, only the last one's image is returned.
        /// </summary>
        public event Func<Image> CopyRequested;

        public WaveViewModel(ViewerModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Read from the model on each access rather than cached.
        /// </summary>
        public System.Drawing.Color BackColor => model.BackColor;

        /// <summary>
        /// Does nothing when no view has subscribed.
        /// </summary>
        public void RaiseUpdateRequested()
        {
            UpdateRequested?.Invoke();
        }
        internal Image CreateImage()
        {
            return CopyRequested();
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.WaveViewModel;
    }
}
