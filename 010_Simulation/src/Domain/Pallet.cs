/*
 * Models a pallet as a grid of ColNum by RowNum cells and tracks which cell is processed next.
 * NextCellNum is a 1-based index that advances through SumCellNum cells and wraps back to 1 in
 * NotifyExecuted, which also records the finished cell as CurrentCellNum. Route chooses whether
 * cells are numbered down columns or along rows, one-way or zigzag. The same cell-to-row/column
 * mapping is repeated in GetNextCellPosition, GetNextRowColNum and GetCurrentRowColNum.
 * GetNextCellPosition then turns that row and column into coordinates by spreading the A and B
 * spans evenly across the grid.
 */
using System;

namespace Simulation.Domain
{
    /// <summary>
    /// パレット配置の作業処理関係の情報を扱うクラス
    /// </summary>
    public class Pallet
    {
        /// <summary>
        /// 列の数
        /// </summary>
        public int ColNum { get; set; } = 1;
        /// <summary>
        /// 行の数
        /// </summary>
        public int RowNum { get; set; } = 1;

        /// <summary>
        /// 次セルNo
        /// </summary>
        public int NextCellNum { get; private set; } = 1;
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="num">パレット番号</param>
        public Pallet(int num)
        {
            PalletNum = num;
        }
        /// <summary>
        /// パレット番号
        /// </summary>
        public int PalletNum { get; }

        /// <summary>
        /// Raw configured count; the getter falls back to the full grid size when this is zero,
        /// negative or larger than ColNum × RowNum.
        /// </summary>
        private int sumCellNum;
        /// <summary>
        /// 総セル数
        /// <para>1以上かつ列×行以下の値であれば、指定値を返す。それ以外は「列×行」を返す。</para>
        /// <para>設定値がある場合、指定値を返す。</para>
        /// </summary>
        public int SumCellNum
        {
            get
            {
                var defaultSum = ColNum * RowNum;
                // Example: with ColNum 3 and RowNum 4 the limit is 12, so a stored 10 is returned
                // as is, while a stored 0 or 15 yields 12.
                if (sumCellNum <= 0 || sumCellNum > defaultSum)
                {
                    return defaultSum;
                }
                else
                {
                    return sumCellNum;
                }
            }
            set
            {
                // Stored without validation; the range check runs on every read, so later changes
                // to ColNum or RowNum also change the result.
                sumCellNum = value;
            }
        }
        /// <summary>
        /// パレットの列方向の一番端のか所の位置を指定
        /// </summary>
        public Position A { get; set; }
        /// <summary>
        /// パレットの行方向の一番端のか所の位置を指定
        /// </summary>
        public Position B { get; set; }

        /// <summary>
        /// 生産処理ルート
        /// <para>パレットのワークを使用する順番</para>
        /// </summary>
        public PalletRoute Route { get; set; }

        /// <summary>
        /// 現在処理中のセル番号
        /// 処理が終了すれば、次のセル番号（NextCellNum）に値が入る。
        /// </summary>
        public int CurrentCellNum { get; private set; }

        /// <summary>
        /// NextCellNumに1をセットする
        /// </summary>
        /// <returns></returns>
        public bool ResetNextCellNum()
        {
            NextCellNum = 1;
            return true;
        }

        /// <summary>
        /// NextCellNumの値セットする
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public bool SetNextCellNum(int i)
        {
            // Rejects values outside 1..SumCellNum, leaves NextCellNum unchanged and signals this
            // with false.
            if (i < 1 || SumCellNum < i)
            {
                return false;
            }
            NextCellNum = i;
            return true;
        }

        /// <summary>
        ///処理実績が完了したことをロボットが状態を保持する
        /// </summary>
        /// <returns></returns>
        public bool NotifyExecuted()
        {
            // Order matters: the finished cell is captured before NextCellNum advances. With
            // SumCellNum 12 and NextCellNum 12, CurrentCellNum becomes 12 and NextCellNum wraps to
            // 1.
            CurrentCellNum = NextCellNum;
            NextCellNum = NextCellNum >= SumCellNum ? 1 : NextCellNum + 1;
            return true;
        }

        /// <summary>
        /// 次セルNoの位置を算出して返却する
        /// </summary>
        /// <param name="startPos">A位置指定時の始点位置<b>（Pallet.A位置の座標ではない）</b></param>
        /// <returns>セルNoの位置</returns>
        public Position GetNextCellPosition(Position startPos)
        {
            // Holds the start point of each row, indexed by row number minus one.
            var rowPoints = new System.Collections.Generic.List<Position>();

            //一行の始点から次の行の始点の差分量を求める
            float rowDiffX = RowNum <= 1 ? B.X : B.X / (RowNum - 1);
            // B is the offset from the first row to the last, so dividing by RowNum − 1 gives the
            // spacing between rows, e.g. B.Y 90 over 4 rows gives 30 per row; with a single row
            // the whole B offset is kept, but it is only ever multiplied by row index 0.
            float rowDiffY = RowNum <= 1 ? B.Y : B.Y / (RowNum - 1);
            float rowDiffZ = RowNum <= 1 ? B.Z : B.Z / (RowNum - 1);
            //一列の始点から次の列の始点の差分量を求める
            float colDiffX = ColNum <= 1 ? A.X : A.X / (ColNum - 1);
            // A is handled the same way for columns: the offset from the first column to the last,
            // divided by ColNum − 1.
            float colDiffY = ColNum <= 1 ? A.Y : A.Y / (ColNum - 1);
            float colDiffZ = ColNum <= 1 ? A.Z : A.Z / (ColNum - 1);
            //行位置の算出
            for (int rowCnt = 0; rowCnt < RowNum; rowCnt++)
            {
                // Each row start is startPos shifted by the row spacing times the zero-based row
                // index.
                float x = startPos.X + rowDiffX * rowCnt;
                float y = startPos.Y + rowDiffY * rowCnt;
                float z = startPos.Z + rowDiffZ * rowCnt;
                rowPoints.Add(new Position(x, y, z, 0, 0, 0, 0, 0));
            }

            //返却用位置
            var newPos = startPos.Clone();
            // Only X, Y and Z are replaced below; the other values of startPos carry over, while
            // AxisVal is cleared.
            newPos.AxisVal = null;

            int currentCellNum = NextCellNum;

            // If Route matches none of the four branches, the result keeps the startPos
            // coordinates.
            int rowNum = 1;
            int colNum = 1;
            //生産順の列と行を算出
            if (Route == PalletRoute.Col_OneWay)
            {
                //列
                colNum = (int)Math.Ceiling((decimal)currentCellNum / RowNum);
                // Col_OneWay numbers cells down each column first: with RowNum 3, cell 5 lies in
                // column ceil(5/3)=2 and row 5−3×1=2.
                rowNum = currentCellNum - RowNum * (colNum - 1);
                //行位置を取得
                var row = rowPoints[rowNum - 1];
                //列方向の始点に差分量を足す
                var x = row.X + colDiffX * (colNum - 1);
                var y = row.Y + colDiffY * (colNum - 1);
                var z = row.Z + colDiffZ * (colNum - 1);
                // The coordinates are the row start plus the column spacing times the zero-based
                // column index.
                newPos.X = x;
                newPos.Y = y;
                newPos.Z = z;
            }
            else if (Route == PalletRoute.Col_Zigzag)
            {
                //列
                colNum = (int)Math.Ceiling((decimal)currentCellNum / RowNum);
                // Col_Zigzag reverses the row order in even columns: with RowNum 3, cell 4 falls
                // in column 2, row 1, which becomes row 3−1+1=3 and so continues from the end of
                // column 1.
                rowNum = currentCellNum - RowNum * (colNum - 1);
                //列が偶数の場合、一番後ろ
                rowNum = colNum % 2 == 0 ? RowNum - rowNum + 1 : rowNum;
                //行位置を取得
                var row = rowPoints[rowNum - 1];
                //列方向の始点に差分量を足す
                var x = row.X + colDiffX * (colNum - 1);
                var y = row.Y + colDiffY * (colNum - 1);
                var z = row.Z + colDiffZ * (colNum - 1);
                newPos.X = x;
                newPos.Y = y;
                newPos.Z = z;
            }
            else if (Route == PalletRoute.Row_OneWay)
            {
                //行
                rowNum = (int)Math.Ceiling((decimal)currentCellNum / ColNum);
                // Row_OneWay numbers cells along each row first: with ColNum 4, cell 6 is row
                // ceil(6/4)=2 and column 6−4×1=2.
                colNum = currentCellNum - ColNum * (rowNum - 1);
                //行位置を取得
                var row = rowPoints[rowNum - 1];
                //列方向の始点に差分量を足す
                var x = row.X + colDiffX * (colNum - 1);
                var y = row.Y + colDiffY * (colNum - 1);
                var z = row.Z + colDiffZ * (colNum - 1);
                newPos.X = x;
                newPos.Y = y;
                newPos.Z = z;
            }
            else if (Route == PalletRoute.Row_Zigzag)
            {
                //行
                rowNum = (int)Math.Ceiling((decimal)currentCellNum / ColNum);
                // Row_Zigzag reverses the column order in even rows, so with ColNum 4 cell 5 lands
                // at row 2, column 4 rather than column 1.
                colNum = currentCellNum - ColNum * (rowNum - 1);
                //行が偶数の場合、一番後ろ
                colNum = rowNum % 2 == 0 ? ColNum - colNum + 1 : colNum;
                //行位置を取得
                var row = rowPoints[rowNum - 1];
                //行方向の始点に差分量を足す
                var x = row.X + colDiffX * (colNum - 1);
                var y = row.Y + colDiffY * (colNum - 1);
                var z = row.Z + colDiffZ * (colNum - 1);
                newPos.X = x;
                newPos.Y = y;
                newPos.Z = z;
            }
            return newPos;
        }

        /// <summary>
        /// クローンを返す
        /// </summary>
        /// <returns></returns>
        public Pallet Clone()
        {
            // Copies every setting and both counters; SumCellNum is read through its getter, so
            // the clone stores the effective value rather than an out-of-range raw one.
            var clone = new Pallet(this.PalletNum)
            {
                ColNum = this.ColNum,
                RowNum = this.RowNum,
                SumCellNum = this.SumCellNum,
                A = this.A,
                B = this.B,
                Route = this.Route,
                NextCellNum = this.NextCellNum,
                CurrentCellNum = this.CurrentCellNum,
            };
            return clone;
        }

        /// <summary>
        /// 次セルNoの行・列位置を算出して返却する
        /// </summary>
        /// <returns></returns>
        public (int rowNum, int colNum) GetNextRowColNum()
        {
            // Same row/column mapping as GetNextCellPosition but without coordinates; the tuple is
            // 1-based and stays (1, 1) when Route matches no branch.
            var currentCellNum = NextCellNum;
            int rowNum = 1;
            int colNum = 1;
            //生産順の列と行を算出
            if (Route == PalletRoute.Col_OneWay)
            {
                //列
                colNum = (int)Math.Ceiling((decimal)currentCellNum / RowNum);
                rowNum = currentCellNum - RowNum * (colNum - 1);
            }
            else if (Route == PalletRoute.Col_Zigzag)
            {
                //列
                colNum = (int)Math.Ceiling((decimal)currentCellNum / RowNum);
                rowNum = currentCellNum - RowNum * (colNum - 1);
                //列が偶数の場合、一番後ろ
                rowNum = colNum % 2 == 0 ? RowNum - rowNum + 1 : rowNum;
            }
            else if (Route == PalletRoute.Row_OneWay)
            {
                //行
                rowNum = (int)Math.Ceiling((decimal)currentCellNum / ColNum);
                colNum = currentCellNum - ColNum * (rowNum - 1);
            }
            else if (Route == PalletRoute.Row_Zigzag)
            {
                //行
                rowNum = (int)Math.Ceiling((decimal)currentCellNum / ColNum);
                colNum = currentCellNum - ColNum * (rowNum - 1);
                //行が偶数の場合、一番後ろ
                colNum = rowNum % 2 == 0 ? ColNum - colNum + 1 : colNum;
            }
            return (rowNum, colNum);
        }

        /// <summary>
        /// 現在のセルNoの行・列位置を算出して返却する
        /// </summary>
        /// <returns></returns>
        public (int rowNum, int colNum) GetCurrentRowColNum()
        {
            // Uses CurrentCellNum, which stays 0 until NotifyExecuted first runs.
            var currentCellNum = CurrentCellNum;
            int rowNum = 1;
            int colNum = 1;
            //生産順の列と行を算出
            if (Route == PalletRoute.Col_OneWay)
            {
                //列
                colNum = (int)Math.Ceiling((decimal)currentCellNum / RowNum);
                rowNum = currentCellNum - RowNum * (colNum - 1);
            }
            else if (Route == PalletRoute.Col_Zigzag)
            {
                //列
                colNum = (int)Math.Ceiling((decimal)currentCellNum / RowNum);
                rowNum = currentCellNum - RowNum * (colNum - 1);
                //列が偶数の場合、一番後ろ
                rowNum = colNum % 2 == 0 ? RowNum - rowNum + 1 : rowNum;
            }
            else if (Route == PalletRoute.Row_OneWay)
            {
                //行
                rowNum = (int)Math.Ceiling((decimal)currentCellNum / ColNum);
                colNum = currentCellNum - ColNum * (rowNum - 1);
            }
            else if (Route == PalletRoute.Row_Zigzag)
            {
                //行
                rowNum = (int)Math.Ceiling((decimal)currentCellNum / ColNum);
                colNum = currentCellNum - ColNum * (rowNum - 1);
                //行が偶数の場合、一番後ろ
                colNum = rowNum % 2 == 0 ? ColNum - colNum + 1 : colNum;
            }
            return (rowNum, colNum);
        }
    }
}
