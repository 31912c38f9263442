/*
 * Holds a fixed in-memory table of UI strings that is looked up by text key and locale. Each Word
 * maps the five Locale values to its translations. WordDB builds its list of Words once in its
 * constructor. Callers use the shared Instance and call GetText(key, locale), which finds the
 * first Word with that key and asks it for that locale's text. A missing key or locale gives null
 * rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts
{
    /// <summary>
    /// Word stores one text for each member here; a new member also needs a slot in Word's
    /// constructor, or Word.GetText returns null for it.
    /// </summary>
    public enum Locale
    {
        ja = 0,
        en = 1,
        /// <summary>
        /// zh_Hans receives the constructor's cnText and zh_Hant receives its twText.
        /// </summary>
        zh_Hans = 2,
        zh_Hant = 3,
        ko = 4
    }

    /// <summary>
    /// Fixed after construction: the dictionary and TextKey are set only in the constructor, and no
    /// member changes them afterwards.
    /// </summary>
    class Word
    {

        /// <summary>
        /// Holds exactly the five entries added in the constructor; null or empty texts are stored
        /// as given.
        /// </summary>
        Dictionary<Locale, string> table;

        /// <summary>
        /// The text parameters map by position to ja, en, zh_Hans, zh_Hant and ko. WordDB passes
        /// them as named arguments, so reordering these parameters would not silently swap
        /// languages in its table.
        /// </summary>
        public Word(string textKey,string jaText, string enText, string cnText, string twText, string koText)
        {


            // Dictionary.Add throws on a repeated key, but each Locale is added once here, so
            // construction cannot fail on that.
            table = new Dictionary<Locale, string>();
            // 日本語
            table.Add(Locale.ja, jaText);
            // 英語
            table.Add(Locale.en, enText);
            // 簡体字中国語
            table.Add(Locale.zh_Hans, cnText);
            // 繁体字中国語
            table.Add(Locale.zh_Hant, twText);
            // 韓国語
            table.Add(Locale.ko, koText);
            // キー
            TextKey = textKey;
        }

        // テキストキー
        public string TextKey { get; }

        /// <summary>
        /// Returns the text stored for the locale, or null when the locale has no entry.
        /// </summary>
        public string GetText(Locale locale)
        {
            // All five declared Locale values are always present, so this check fails only for a
            // value cast from an undefined number; for example, (Locale)7 returns null.
            if (table.ContainsKey(locale))
            {
                return table[locale];
            }
            return null;
        }
    }

    /// <summary>用語データベース</summary>
    public sealed class WordDB
    {
        /// <summary>
        /// Created during type initialization, before Instance is first read. Because the
        /// constructor is public, other code can still build a separate copy of the table.
        /// </summary>
        static WordDB wordDB = new WordDB();

        /// <summary>
        /// Order matters only for duplicate keys: GetText returns the first match, so an earlier
        /// entry would hide a later one with the same TextKey.
        /// </summary>
        List<Word> wordTable;
        /// <summary>
        /// Fills 18 entries, each giving all five locales. Every ko text is empty, so Korean
        /// lookups return an empty string rather than null. To add a term, append another Word with
        /// a unique textKey. The outofRange entry uses its key as its text in every non-Korean
        /// locale.
        /// </summary>
        public WordDB()
        {
            // 用語データベースの初期化
            wordTable = new List<Word>();

            // Textコンポーネント

/*________________________________________________________*/
            // outofRange
            wordTable.Add(
                new Word(
                    textKey: "outofRange",
                    //[日本語]
                    jaText: "outofRange",
                    //[英語]
                    enText: "outofRange",
                    //[簡体字中国語]
                    cnText: "outofRange",
                    //[繁体字中国語]
                    twText: "outofRange",
                    //[韓国語]
                    koText: ""
                    )
                );
/*________________________________________________________*/
            // 「透明化」
            wordTable.Add(
                new Word(
                    textKey: "transparency.text",
                    //[日本語]
                    jaText: "透明化",
                    //[英語]
                    enText: "Transparency",
                    //[簡体字中国語]
                    cnText: "透明度",
                    //[繁体字中国語]
                    twText: "透明度",
                    //[韓国語]
                    koText: ""
                    )
                );
/*________________________________________________________*/
            // 「軌道」
            wordTable.Add(
               new Word(
                   textKey: "trajectorydisplay.text",
                   //[日本語]
                   jaText: "軌道",
                   //[英語]
                   enText: "Trajectory",
                   //[簡体字中国語]
                   cnText: "轨迹",
                   //[繁体字中国語]
                   twText: "軌跡",
                   //[韓国語]
                   koText: ""
                   )
               );
/*________________________________________________________*/
            // 「軌道をクリア」
            wordTable.Add(
               new Word(
                   textKey: "trajectoryclear.text",
                   //[日本語]
                   jaText: "軌道をクリア",
                   //[英語]
                   enText: "Clear trajectory",
                   //[簡体字中国語]
                   cnText: "清除轨迹",
                   //[繁体字中国語]
                   twText: "清除軌跡",
                   //[韓国語]
                   koText: ""
                   )
               );
/*________________________________________________________*/
            // 「ズーム」
            wordTable.Add(
               new Word(
                   textKey: "zoom.text",
                   //[日本語]
                   jaText: "ズーム",
                   //[英語]
                   enText: "Zoom",
                   //[簡体字中国語]
                   cnText: "放大",
                   //[繁体字中国語]
                   twText: "放大",
                   //[韓国語]
                   koText: ""
                   )
               );
/*________________________________________________________*/
            // 「透明度」のslider
            wordTable.Add(
              new Word(
                  textKey: "transparency_rate.text",
                  //[日本語]
                  jaText: "透明度:",
                  //[英語]
                  enText: "Rate:",
                  //[簡体字中国語]
                  cnText: "透明度",
                  //[繁体字中国語]
                  twText: "透明度",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 「サイズ」のslider
            wordTable.Add(
              new Word(
                  textKey: "size.text",
                  //[日本語]
                  jaText: "サイズ:",
                  //[英語]
                  enText: "Size:",
                  //[簡体字中国語]
                  cnText: "粗细:",
                  //[繁体字中国語]
                  twText: "粗細:",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/

            // 　「TCP位置リミット」
            wordTable.Add(
              new Word(
                  textKey: "tcp_positionlimit.text",
                  //[日本語]
                  jaText: "TCP位置リミット",
                  //[英語]
                  enText: "TCP position limit",
                  //[簡体字中国語]
                  cnText: "TCP位置极限",
                  //[繁体字中国語]
                  twText: "TCP位置極限",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー定義領域」
            wordTable.Add(
              new Word(
                  textKey: "userdefinedarea.text",
                  //[日本語]
                  jaText: "ユーザー定義領域",
                  //[英語]
                  enText: "User defined area",
                  //[簡体字中国語]
                  cnText: "用户定义领域",
                  //[繁体字中国語]
                  twText: "用戶定義領域",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー定義領域0」
            wordTable.Add(
              new Word(
                  textKey: "userdefinedarea0.text",
                  //[日本語]
                  jaText: "ユーザー定義領域0",
                  //[英語]
                  enText: "User defined area0",
                  //[簡体字中国語]
                  cnText: "用户定义领域0",
                  //[繁体字中国語]
                  twText: "用戶定義領域0",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー定義領域1」
            wordTable.Add(
              new Word(
                  textKey: "userdefinedarea1.text",
                  //[日本語]
                  jaText: "ユーザー定義領域1",
                  //[英語]
                  enText: "User defined area1",
                  //[簡体字中国語]
                  cnText: "用户定义领域1",
                  //[繁体字中国語]
                  twText: "用戶定義領域1",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー定義領域2」
            wordTable.Add(
              new Word(
                  textKey: "userdefinedarea2.text",
                  //[日本語]
                  jaText: "ユーザー定義領域2",
                  //[英語]
                  enText: "User defined area2",
                  //[簡体字中国語]
                  cnText: "用户定义领域2",
                  //[繁体字中国語]
                  twText: "用戶定義領域2",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー定義領域3」
            wordTable.Add(
              new Word(
                  textKey: "userdefinedarea3.text",
                  //[日本語]
                  jaText: "ユーザー定義領域3",
                  //[英語]
                  enText: "User defined area3",
                  //[簡体字中国語]
                  cnText: "用户定义领域3",
                  //[繁体字中国語]
                  twText: "用戶定義領域3",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー定義領域4」
            wordTable.Add(
              new Word(
                  textKey: "userdefinedarea4.text",
                  //[日本語]
                  jaText: "ユーザー定義領域4",
                  //[英語]
                  enText: "User defined area4",
                  //[簡体字中国語]
                  cnText: "用户定义领域4",
                  //[繁体字中国語]
                  twText: "用戶定義領域4",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ベース座標系」
            wordTable.Add(
              new Word(
                  textKey: "basecoordinatesystem.text",
                  //[日本語]
                  jaText: "ベース座標系",
                  //[英語]
                  enText: "Base coordinate system",
                  //[簡体字中国語]
                  cnText: "机座坐标系",
                  //[繁体字中国語]
                  twText: "基座座標系統",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー座標系1」
            wordTable.Add(
              new Word(
                  textKey: "userorigin1.text",
                  //[日本語]
                  jaText: "ユーザー座標系1",
                  //[英語]
                  enText: "User coordinate system 1",
                  //[簡体字中国語]
                  cnText: "用户坐标系1",
                  //[繁体字中国語]
                  twText: "用戶座標系統1",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー座標系2」
            wordTable.Add(
              new Word(
                  textKey: "userorigin2.text",
                  //[日本語]
                  jaText: "ユーザー座標系2",
                  //[英語]
                  enText: "User coordinate system 2",
                  //[簡体字中国語]
                  cnText: "用户坐标系2",
                  //[繁体字中国語]
                  twText: "用戶座標系統2",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
            // 　「ユーザー座標系3」
            wordTable.Add(
              new Word(
                  textKey: "userorigin3.text",
                  //[日本語]
                  jaText: "ユーザー座標系3",
                  //[英語]
                  enText: "User coordinate system 3",
                  //[簡体字中国語]
                  cnText: "用户坐标系3",
                  //[繁体字中国語]
                  twText: "用戶座標系統3",
                  //[韓国語]
                  koText: ""
                  )
              );
/*________________________________________________________*/
        }

        /// <summary>
        /// Returns the shared table that the static field sets at type initialization; it never
        /// returns null.
        /// </summary>
        public static WordDB Instance => wordDB;

        /// <summary>
        /// Does a linear search of the list using case-sensitive ordinal string equality. For
        /// example, ("zoom.text", Locale.en) gives "Zoom", ("size.text", Locale.zh_Hant) gives
        /// "粗細:", and ("Zoom.text", Locale.en) gives null because the case differs. A null textKey
        /// matches no entry, so it also returns null.
        /// </summary>
        public string GetText(string textKey, Locale locale)
        {
            // textKeyに一致する要素を返す
            return wordTable.FirstOrDefault(w => w.TextKey == textKey)
                ?.GetText(locale);  // 該当がなければnull
        }
    }
}
