/*
 * Hands out FrameworkElements for symbol contexts. It reuses elements parked by RecycleSymbols
 * before building new ones from a DataTemplate keyed by the context's type. Both dictionaries are
 * static, so every SymbolCache instance shares the same templates and recycled elements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace NorsaVel.GraphLibrary.Layers.Series {

  public class SymbolCache {

    readonly static Dictionary<Type, DataTemplate> _knownDataTemplates = new Dictionary<Type, DataTemplate>();

    readonly static Dictionary<Type, Queue<FrameworkElement>> _recyclingBin = new Dictionary<Type, Queue<FrameworkElement>>();


    public FrameworkElement GetSymbol(FrameworkElement requester, object context) {

      Type type = context.GetType();
      Queue<FrameworkElement> recyclingStack;
      if (_recyclingBin.TryGetValue(type, out recyclingStack) && recyclingStack.Count > 0) {

        FrameworkElement control = recyclingStack.Dequeue();
        control.DataContext = context;
        return control;
      }

      DataTemplate data;
      if (!_knownDataTemplates.TryGetValue(type, out data)) {

        // Only templates that are found get cached, so a miss is looked up again on each call. The
        // template found through the first requester is then used for every later requester of
        // that type.
        object template = requester.TryFindResource(new DataTemplateKey(type));
        if (template is DataTemplate) {

          data = (DataTemplate) template;
          _knownDataTemplates[type] = data;
        }
      }

      if (data != null) {
        FrameworkElement control = (FrameworkElement) data.LoadContent();
        control.DataContext = context;
        return control;
      }
      return null;
    }

    /// <summary>
    /// Parks each child that has a DataContext under its context's type but leaves it in the
    /// collection, so callers must clear the collection themselves.
    /// </summary>
    public void RecycleSymbols(UIElementCollection symbols) {

      foreach (var childElement in symbols) {

        FrameworkElement child = childElement as FrameworkElement;
        if (child != null && child.DataContext !=null) {

          Type type = child.DataContext.GetType();
          Queue<FrameworkElement> recyclingStack;
          if (!_recyclingBin.TryGetValue(type, out recyclingStack) || recyclingStack == null) {

            recyclingStack = new Queue<FrameworkElement>();
            _recyclingBin[type] = recyclingStack;
          }

          recyclingStack.Enqueue(child);
        }
      }

    }


  }


}
