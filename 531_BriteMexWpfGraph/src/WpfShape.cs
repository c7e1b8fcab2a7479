/*
 * Keeps the data series that a drawn shape owns and can bring one of them to the front by
 * renumbering the series' ZIndex values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;

namespace BriteMex.WpfGraph
{
	/// <summary>
	/// 描画される要素を表現するクラスの抽象基本クラス。
	/// </summary>
	public abstract class WpfShape : WpfShapeBase
	{
		public WpfShape()
		{
			GraphDataSeries = new List<WpfDataSeries>();
		}
		public List<WpfDataSeries> GraphDataSeries
		{
			get;
			protected internal set;
		}

		/// <summary>
		/// An out-of-range index does nothing. The chosen series gets ZIndex equal to Count, and
		/// every series above its old ZIndex drops by one. For example, ZIndex 1, 2, 3 with index 0
		/// becomes 3, 1, 2.
		/// </summary>
		public virtual void SetForeground(int index)
		{
			if (index >= 0 && index < GraphDataSeries.Count)
			{
				int curZIndex = GraphDataSeries[index].ZIndex;
				for (int i = 0; i < GraphDataSeries.Count; i++)
				{
					if (index == i)
					{
						GraphDataSeries[i].ZIndex = GraphDataSeries.Count;
					}
					else if (GraphDataSeries[i].ZIndex > curZIndex)
					{
						GraphDataSeries[i].ZIndex--;
					}
				}
			}
		}
	}
}
