using System.Collections.Generic;
using System.Linq;

namespace WaveViewer.Domain
{
    /// <summary>
    /// Every selectable pointer. A single selection drops all others; a multi-selection drops
    /// those of other layers. A move shifts every selected item of the given layer.
    /// </summary>
    internal class SelectableModelCollection
    {
        private readonly List<ISelectableModel> models = new List<ISelectableModel>();

        public void Add(ISelectableModel model)
        {
            models.Add(model);
            model.SingleSelected += () => Deselect(m => m != model);
            model.MultiSelected += layerId => Deselect(m => m.LayerId != layerId);
        }

        public void DeselectAll() => Deselect(m => true);

        public void MoveDivs(int layerId, float amount)
        {
            foreach (var model in models.Where(m => m.Selected && m.LayerId == layerId).ToList())
            {
                model.MoveDivs(amount);
            }
        }

        private void Deselect(System.Func<ISelectableModel, bool> which)
        {
            foreach (var model in models.Where(which))
            {
                model.Deselect();
            }
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.SelectableModelCollection;
    }
}
