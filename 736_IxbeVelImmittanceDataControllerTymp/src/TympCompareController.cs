using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataController.Tymp
{
    /// <summary>
    /// The tympanograms picked for comparison, per ear in the order they were added: the compare
    /// screen's navigation adds the curves selected there, the compare report element takes them
    /// (or, on its own, every included curve of the ear) with their tymp models from the
    /// repository.
    /// </summary>
    [RegisterType(typeof(ITympCompareController))]
    public class TympCompareController : ITympCompareController
    {
        private sealed class Entry
        {
            public TympCompareId CompareId;
            public TympId Id;
            public TympInfo Info;
        }

        private readonly ITympRepository<ICmdModel<TympId, DateTime, ITympReadModel, List<TympTest>, TympTest, ITympTest>> _tympRepository;
        private readonly List<Entry> _left = new List<Entry>();
        private readonly List<Entry> _right = new List<Entry>();

        public TympCompareController(ITympRepository<ICmdModel<TympId, DateTime, ITympReadModel, List<TympTest>, TympTest, ITympTest>> tympRepository)
        {
            _tympRepository = tympRepository;
        }

        public void AddTymp(TympCompareId compareId, TympId id, TympInfo tympInfo, bool isLeft)
        {
            lock (this)
            {
                Entries(isLeft).Add(new Entry { CompareId = compareId, Id = id, Info = tympInfo });
            }
        }

        public void RemoveTymp(TympCompareId compareId)
        {
            lock (this)
            {
                _left.RemoveAll(x => x.CompareId.GuidEquality(compareId));
                _right.RemoveAll(x => x.CompareId.GuidEquality(compareId));
            }
        }

        public void RemoveTymps(bool isLeft)
        {
            lock (this)
            {
                Entries(isLeft).Clear();
            }
        }

        public void RemoveAllTymps()
        {
            lock (this)
            {
                _left.Clear();
                _right.Clear();
            }
        }

        /// <summary>
        /// The ear's curves with their models; a curve whose model or test is gone is left out.
        /// </summary>
        public List<Tuple<ITympTest, ITympReadModel>> GetTympsAndModels(bool isLeft)
        {
            var ear = isLeft ? Ear.Left : Ear.Right;
            var result = new List<Tuple<ITympTest, ITympReadModel>>();
            lock (this)
            {
                foreach (var entry in Entries(isLeft))
                {
                    ITympReadModel model;
                    if (!_tympRepository.TryGet(entry.Id, out model))
                    {
                        continue;
                    }

                    var test = model.Tests.FirstOrDefault(t => t.Ear == ear && t.TestId == entry.Info.CurveNumber && t.ProbeToneFrequency == entry.Info.ProbeToneFrequency);
                    if (test != null)
                    {
                        result.Add(Tuple.Create(test, model));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds every included curve of the ear as the compare screen lists them: newest session
        /// first, a session's latest curve first.
        /// </summary>
        public void AddTymps(bool isLeft)
        {
            var ear = isLeft ? Ear.Left : Ear.Right;
            var models = _tympRepository.GetDescriptors().OrderByDescending(x => x.Key).Select(x => _tympRepository.GetReadModel(x.Value)).ToList();
            var timeStamp = DateTime.Now;
            var index = 0;
            foreach (var model in models)
            {
                var tests = model.Tests.Where(t => t.Ear == ear && t.Included).ToList();
                tests.Reverse();
                foreach (var test in tests)
                {
                    AddTymp(new TympCompareId(timeStamp, index++), model.ModelId, new TympInfo(test.ProbeToneFrequency, test.TestId), isLeft);
                }
            }
        }

        private List<Entry> Entries(bool isLeft)
        {
            return isLeft ? _left : _right;
        }
    }
}
