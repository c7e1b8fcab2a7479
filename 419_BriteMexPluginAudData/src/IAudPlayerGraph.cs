using System;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// 再生
    /// </summary>
    internal interface IAudPlayerGraph : BriteMex.SoundUtility.IBaseGraph, IDisposable
    {
        /// <summary>
        /// プレゼンテーション生成フラグ
        /// True  : プレゼンテーションが生成できた
        /// False : プレゼンテーションが生成できなかった
        /// </summary>
        event EventHandler<BriteMex.Plugin.EventArgs<bool>> Presenting;

        /// <summary>
        /// ベンチマーク用属性
        /// </summary>
        bool PlayToEndOfStream { get; set; }

        /// <summary>
        /// 再生中のトラック上の位置
        /// </summary>
        int PositionMsec { get; }

        void Run(int startPosmSec, int durationmSec);

        void Pause();

        void Stop();
    }
}
