namespace MoriMaker
{
    /// <summary>
    /// Switch strings read from the command line.
    /// </summary>
    static class CommandLineParam
    {
        /// <summary>
        /// 終了後にシャットダウン
        /// </summary>
        public const string ShutDown = "-s";
        /// <summary>
        /// 書きだし間隔(ミリ秒)
        /// </summary>
        public const string Interval = "-i";
        /// <summary>
        /// テキストファイル出力先
        /// </summary>
        public const string Name = "-n";
        /// <summary>
        /// 行文字変換モード
        /// </summary>
        public const string FitRow = "-f";
        /// <summary>
        /// 距離制変換モード
        /// </summary>
        public const string Distance = "-d";
    }
}
