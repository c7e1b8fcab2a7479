/*
 * A list of speech letter symbol points that starts empty. LoadDefaults appends 24 built-in
 * points, each pairing an HlPoint with a letter or letter pair. Clone copies the current contents,
 * including entries loaded from XML, because GlobalConfigurationModel fills this list from
 * configuration and falls back to LoadDefaults only when that list is empty.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    public class SpeechLettersDefinition : List<SymbolPoint>, ISymbolPoints, ICloneable
    {
        public SpeechLettersDefinition()
        { }

        /// <summary>
        /// The clone is a new list holding the items added through AddRange, so adding or removing
        /// items on the clone leaves the original list unchanged.
        /// </summary>
        public object Clone()
        {
            var clone = new SpeechLettersDefinition();
            clone.AddRange(this);
            return clone;
        }
        
        /// <summary>
        /// Appends without clearing first, so calling it on a filled list adds the 24 defaults
        /// again after the existing entries.
        /// </summary>
        public void LoadDefaults()
        {
            //1
            Add(new SymbolPoint(new HlPoint(310, 27.5), "z"));
            //2
            Add(new SymbolPoint(new HlPoint(375, 28), "v"));
            //3
            Add(new SymbolPoint(new HlPoint(245, 41), "j"));
            //4
            Add(new SymbolPoint(new HlPoint(290, 40.5), "m"));
            //5
            Add(new SymbolPoint(new HlPoint(345, 40.5), "d"));
            //6
            Add(new SymbolPoint(new HlPoint(400, 40.5), "b"));
            //7
            Add(new SymbolPoint(new HlPoint(310, 43.7), "n"));
            //8
            Add(new SymbolPoint(new HlPoint(315, 47.1), "ng"));
            //9
            Add(new SymbolPoint(new HlPoint(330, 51.3), "e"));
            //10
            Add(new SymbolPoint(new HlPoint(370, 51.1), "l"));
            //11
            Add(new SymbolPoint(new HlPoint(330, 54.5), "u"));
            //12
            Add(new SymbolPoint(new HlPoint(550, 40), "i"));
            //13 
            Add(new SymbolPoint(new HlPoint(530, 44), "o"));
            //14 
            Add(new SymbolPoint(new HlPoint(585, 43), "a"));
            //15
            Add(new SymbolPoint(new HlPoint(740, 44.5), "r"));
            //16
            Add(new SymbolPoint(new HlPoint(1300, 23), "p"));
            //17
            Add(new SymbolPoint(new HlPoint(1450, 27), "h"));
            //18
            Add(new SymbolPoint(new HlPoint(1600, 30), "g"));
            //19
            Add(new SymbolPoint(new HlPoint(1300, 33.5), "ch"));
            //20
            Add(new SymbolPoint(new HlPoint(1600, 37.5), "sh"));
            //21
            Add(new SymbolPoint(new HlPoint(2800, 27), "k"));
            //22
            Add(new SymbolPoint(new HlPoint(4450, 20), "f"));
            //23
            Add(new SymbolPoint(new HlPoint(4950, 21.5), "s"));
            //24
            Add(new SymbolPoint(new HlPoint(5900, 20), "th"));
        }
    }
}
