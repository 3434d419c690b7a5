/*
 * Buffers log lines in memory and, on Dispose, writes them all at once to a CSV file named from a
 * prefix and the construction date. The static current instance, set by New, lets the static
 * AddLog and AddChainLog helpers feed the latest logger from anywhere; before New is called their
 * lines are dropped.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;

/// <summary>
/// Logger
/// </summary>
public class BuildLogger : IDisposable {

    #region Private
    /// <summary>
    /// Replaced by each New call, so static logging goes only to the newest logger.
    /// </summary>
    static BuildLogger current;

    static string _filePrfx = "log_";
    static bool _isOverRide = true;
    string filePath = Path.Combine(Application.dataPath, "__VALSARA_LOG");
    string fileName = string.Empty;
    StringBuilder buff;

    #endregion
    #region Constructor
    public BuildLogger() {
        buff = new StringBuilder();
        // The prefix is read here, so setting affects only loggers built afterwards; the default
        // gives names like "log__yy-MM-dd".
        fileName = _filePrfx + DateTime.Now.ToString("_yy-MM-dd");
    }

    public static BuildLogger New() {
        current = new BuildLogger();
        return current;
    }

    /// <summary>
    /// ファイルプレフィックスの設定・ファイル書き込みの設定
    /// </summary>
    /// <param name="filePrfx">ファイルプレフィックス</param>
    /// <param name="isOverRide">上書き設定(true:上書きしない)</param>
    public static void setting(string filePrfx, bool isOverRide = true) {
        _filePrfx = filePrfx;
        // Unlike the prefix, this flag is read at Dispose time.
        _isOverRide = isOverRide;
    }

    /// <summary>
    /// 開発用シングルトンログ
    /// </summary>
    /// <param name="log"></param>
    public static void AddLog(string log) {
        if (current != null)
            current.AppendLine(log);
    }
    /// <summary>
    /// データログ出力補助メソッド
    /// </summary>
    /// <param name="log">ログ項目名</param>
    /// <param name="param">追記するログ</param>
    public static void AddChainLog(string log, params object[] param) {
        // Each parameter is converted by string concatenation; with no parameters, vals is empty
        // and log is passed on unchanged.
        string vals = string.Join(" ", param.Select(x => string.Empty + x).ToArray());
        if (!string.IsNullOrEmpty(vals))
            log += " " + vals;
        AddLog(log);
    }

    #endregion
    #region Method

    /// <summary>
    /// 複数行ログを埋め込み
    /// </summary>
    /// <param name="log"></param>
    public void AppendLine(string log) {
        buff.AppendLine(log);
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// ファイルクローズ時の処理
    /// </summary>
    public void Dispose() {
        string log = buff.ToString();

        // ディレクトリがなければ作る
        if (!Directory.Exists(filePath))
            Directory.CreateDirectory(filePath);

        // 新規ファイルを作成or
        FileInfo info = new FileInfo(Path.Combine(filePath, fileName + ".csv"));
        // With the flag true, a second log on the same day at 14:05 goes to the name plus "_1405";
        // with it false, it is appended to the day's file.
        if (info.Exists && _isOverRide) // ファイルは存在する and 上書きがOFF
            info = new FileInfo(Path.Combine(filePath, fileName + DateTime.Now.ToString("_HHmm") + ".csv"));

        // AppendText adds to an existing file, so two disposals in the same minute share one file.
        StreamWriter sw = info.AppendText();
        sw.WriteLine(log);
        sw.Flush();
        sw.Close();
    }

    #endregion
}
