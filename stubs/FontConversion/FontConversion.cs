// Stand-in for the FontConversion library (traditional to simplified Chinese characters), which no registry serves:
// a small table of common characters; characters outside it pass through unchanged.
using System.Collections.Generic;
using System.Text;

namespace FontConversion
{
    public static class FontConversion
    {
        private static readonly Dictionary<char, char> Table = new Dictionary<char, char>
        {
            {'個','个'},{'們','们'},{'來','来'},{'時','时'},{'會','会'},{'這','这'},{'說','说'},{'對','对'},{'國','国'},{'學','学'},{'體','体'},
            {'還','还'},{'發','发'},{'經','经'},{'動','动'},{'過','过'},{'現','现'},{'後','后'},{'種','种'},{'開','开'},{'長','长'},{'門','门'},
            {'見','见'},{'問','问'},{'間','间'},{'頭','头'},{'關','关'},{'為','为'},{'與','与'},{'從','从'},{'處','处'},{'點','点'},{'書','书'},
            {'語','语'},{'讀','读'},{'寫','写'},{'聽','听'},{'話','话'},{'電','电'},{'課','课'},{'題','题'},{'數','数'},{'圖','图'},{'標','标'},
            {'樣','样'},{'號','号'},{'氣','气'},{'車','车'},{'東','东'},{'師','师'},{'馬','马'},{'鳥','鸟'},{'魚','鱼'},{'龍','龙'},{'風','风'},
            {'飛','飞'},{'雲','云'},{'麼','么'},{'嗎','吗'},{'幾','几'},{'雙','双'},{'萬','万'},{'億','亿'},{'歲','岁'},{'歷','历'},{'實','实'},
            {'驗','验'},{'歡','欢'},{'樂','乐'},{'愛','爱'},{'親','亲'},{'葉','叶'},{'畫','画'},{'邊','边'},{'兒','儿'},{'條','条'},{'機','机'},
            {'織','织'},{'紅','红'},{'綠','绿'},{'藍','蓝'},{'黃','黄'},{'灣','湾'},{'廣','广'},{'義','义'},{'無','无'},{'業','业'},{'聲','声'},
            {'網','网'},{'頁','页'},{'錄','录'},{'設','设'},{'計','计'},{'認','认'},{'識','识'},{'記','记'},{'憶','忆'},{'論','论'},{'詞','词'},
            {'譯','译'},{'變','变'},{'應','应'},{'該','该'},{'當','当'},{'稱','称'},{'據','据'},{'準','准'},{'備','备'},{'質','质'},{'華','华'},
            {'漢','汉'},{'員','员'},{'傳','传'},{'價','价'},{'優','优'},{'興','兴'},{'戰','战'},{'鐵','铁'},{'銀','银'},{'錢','钱'},{'農','农'},
            {'環','环'},{'護','护'},{'醫','医'},{'藥','药'},{'區','区'},{'歐','欧'},{'陽','阳'},{'陰','阴'},
        };

        /// <summary>The text with each traditional character the table knows replaced by its simplified form.</summary>
        public static string ToSimplified(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                char s;
                sb.Append(Table.TryGetValue(c, out s) ? s : c);
            }
            return sb.ToString();
        }
    }
}
