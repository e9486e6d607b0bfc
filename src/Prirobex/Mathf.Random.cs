/*
 * Random-number facade with two independent sources: the plain methods forward to
 * UnityEngine.Random's global state, while the ForOnline methods draw from a private System.Random
 * that InitSeedForOnline can replace with a seeded instance.
 */
using System;

namespace Prirobex
{
    // <summary>
    /// UnityEngine.Random互換クラス
    /// </summary>
    public static class Random
    {
        /// <summary>
        /// Starts unseeded, so the online sequence is only repeatable after InitSeedForOnline has
        /// been called.
        /// </summary>
        private static System.Random onlineRandom_ = new System.Random(); // オンライン用のRandom

        /// <summary>
        /// 初期化を行う
        /// </summary>
        /// <param name="seed"></param>
        public static void InitState(int seed)
        {
            UnityEngine.Random.InitState(seed);
        }

        /// <summary>
        /// ブール値を返す
        /// </summary>
        public static bool GetBool()
        {
            // The int Range upper bound is exclusive, giving 0 or 1, so true and false are about
            // equally likely.
            return UnityEngine.Random.Range(0, 2) == 0; 
        }

        /// <summary>
        /// 指定した範囲でランダムな値を返す(Int)
        /// </summary>
        public static int Range(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// 指定した範囲でランダムな値を返す(Float)
        /// </summary>
        public static float Range(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }
        #region ForOnline

        /// <summary>
        /// 初期化を行う
        /// </summary>
        /// <param name="seed"></param>
        public static void InitSeedForOnline(int seed)
        {
            onlineRandom_ = new System.Random(seed);
        }

        /// <summary>
        /// ブール値を返す
        /// </summary>
        public static bool GetBoolForOnline()
        {
            return onlineRandom_.Next(0, 2) == 0;
        }

        /// <summary>
        /// 指定した範囲でランダムな値を返す(Int)
        /// </summary>
        public static int RangeForOnline(int min, int max)
        {
            // Next throws ArgumentOutOfRangeException when min exceeds max; max itself is never
            // returned unless it equals min.
            return onlineRandom_.Next(min, max);
        }

        /// <summary>
        /// 指定した範囲でランダムな値を返す(Float)
        /// </summary>
        public static float RangeForOnline(float min, float max)
        {
            var p = onlineRandom_.NextDouble();

            // NextDouble lies in [0,1), so min 2, max 6 and p 0.25 give 2 + 4 * 0.25 = 3.
            return (float)(min + ((max - min) * p));
        }
        #endregion
    }
}
