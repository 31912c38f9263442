/*
 * Contract for a marker that can be selected alone or with others, and shifted by grid divisions.
 */
using System;

namespace WaveViewer.Domain
{
    internal interface ISelectableModel
	{
		event Action SingleSelected;
		event Action<int> MultiSelected;

		void Select();
		void MultiSelect();
		void Deselect();
		bool Selected { get; }
		float Divs { get; }
		void MoveDivs(float amount);
		int LayerId { get; }
	}
}
