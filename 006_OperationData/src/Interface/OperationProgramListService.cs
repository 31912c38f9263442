/*
 * Keeps a fixed table of program slots numbered 0 to MaxProgramNum and tracks which slot is
 * selected. It syncs that slot's data with an OperationDataService in both directions. Every
 * change reported by programService is written back into the selected slot by
 * saveCurrentProgramData. Selecting, deleting the selected slot, restoring into it or pasting
 * pushes slot data the other way through SetCurrentDataToProgramService. Deleted programs move to
 * a separate trash list, where they can be restored to their number or removed for good. Copy and
 * Paste share one clipboard entry under a fixed key, and observers registered through the two
 * Observe methods run after changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using OperationData.Domain;

namespace OperationData.Interface {
    /// <summary>
    /// Holds MaxProgramNum + 1 slots, one per program number. Index in programInfos equals Number;
    /// Move renumbers entries and sorts the list again.
    /// </summary>
    public class OperationProgramListService {
        #region Constant
        /// <summary>
        /// ChangeProgramName cuts any longer name to its first 16 chars of the string.
        /// </summary>
        private const int MaxFileNameWordNum = 16; // 最大半角文字数
        /// <summary>
        /// Move rejects any startNum at or below this, so program 0 can never be moved.
        /// </summary>
        private const int MinFileNum = 0;
        #endregion


        #region property
        /// <summary>
        /// Gives 64 slots, numbers 0 to 63; Move also rejects an endNum of 63 or more.
        /// </summary>
        public int MaxProgramNum => 63;
        /// <summary>
        /// Counts the slots that are not empty, so a fresh service reports 0.
        /// </summary>
        public int EditedFileCount => programInfos.Count(f => !f.IsEmpty);
        /// <summary>
        /// Hands out clones, so callers cannot change the stored slots through this list.
        /// </summary>
        public IEnumerable<OperationProgaramInfo> Infos => programInfos.Select(i => i.Clone());

        /// <summary>
        /// Indexes by the selected number, which relies on the list index always equalling Number;
        /// -1 means nothing is selected.
        /// </summary>
        private OperationProgaramInfo currentProgramInfo => (currentProgramNumber < 0) ? null : programInfos[currentProgramNumber];

        public OperationProgaramInfo CurrentProgramInfo {
            get {
                // Null when nothing is selected, otherwise a copy that callers may change freely.
                return currentProgramInfo?.Clone();
            }
        }

        #endregion
        #region field
        /// <summary>
        /// Both bags accept observers from any thread, but they are invoked in no guaranteed order.
        /// </summary>
        private ConcurrentBag<Action> operationProgramObservers = new ConcurrentBag<Action>();
        private ConcurrentBag<Action> deletedOperationProgramObservers = new ConcurrentBag<Action>();

        private List<OperationProgaramInfo> programInfos = new List<OperationProgaramInfo>();
        private List<DeletedOperationProgaramInfo> deletedProgramInfos = new List<DeletedOperationProgaramInfo>();
        /// <summary>
        /// Stays -1 until SetCurrentProgram is first called.
        /// </summary>
        private int currentProgramNumber = -1;

        private readonly OperationDataService programService;

        // 複写用のキー
        private const string ClipBordCopyProgramKey = "CopyOperationProgram";
        #endregion

        #region constructor
        public OperationProgramListService(OperationDataService programService) {
            this.programService = programService;

            // Both data edits and changes in the data count replace the selected slot with the
            // live data.
            programService.ObserveOperationDataChanged(changedItem => saveCurrentProgramData());
            programService.ObserveOperationDataCountChanged(saveCurrentProgramData);

            // Fills the table so that slot i holds the empty data for number i.
            for (int i = 0; i <= MaxProgramNum; i++) {
                programInfos.Add(OperationProgaramInfo.GetEmptyData(i));
            }
        }
        #endregion

        #region public method

        /// <summary>
        /// Replaces the selected slot with a new info holding the live data, still selected and
        /// edited. A program must already be selected, or currentProgramInfo is null here.
        /// </summary>
        private AckNack saveCurrentProgramData() {
            var datas = programService.GetCurrentOperationData();

            // Keeps the slot's ID, number, name and size, takes the live data and marks it
            // selected and edited.
            var saveInfo = new OperationProgaramInfo(currentProgramInfo.ID, currentProgramInfo.Number, currentProgramInfo.Name, currentProgramInfo.Size, datas, selected: true, isEdited: true);

            programInfos[currentProgramNumber] = saveInfo;

            return new AckNack();
        }

        public void ObserveOperationProgramChanged(Action observer) {
            operationProgramObservers.Add(observer);
        }

        public void ObserveDeletedOperationProgramChanged(Action observer) {
            deletedOperationProgramObservers.Add(observer);
        }

        /// <summary>
        /// Returns the stored slot itself, not a clone. When no slot has the number, it returns a
        /// new unstored info. Because the list always holds 64 slots, that info is named "New64".
        /// </summary>
        public OperationProgaramInfo GetInfo(int num) {
            var info = programInfos.FirstOrDefault(i => i.Number == num);

            if (info != null) {
                return info;
            }
            return new OperationProgaramInfo(Guid.NewGuid(), num, "New" + programInfos.Count, 0, new List<OperationParameterData>(), false, true);
        }

        private void ClearInfos() {
            programInfos.Clear();
            for (int i = 0; i <= MaxProgramNum; i++) {
                programInfos.Add(OperationProgaramInfo.GetEmptyData(i));
            }
        }

        /// <summary>
        /// Resets every slot to empty, then places each given info in the slot with its number. An
        /// info whose number is outside 0 to 63 gives index -1, and the list indexer then throws.
        /// </summary>
        public void SetInfos(IEnumerable<OperationProgaramInfo> operationPtogramInfos) {
            ClearInfos();
            foreach (var info in operationPtogramInfos) {
                var index = programInfos.FindIndex(f => f.Number == info.Number);
                AddInfo(index, info);
                // Index and number are the same here, so this detects the selected program and
                // sends it to programService directly.
                if (index == currentProgramNumber) {
                    programService.SetData(info.Number, programInfos[index].Datas);
                }
            }
            NotifyInfoChanged();
        }

        private void NotifyInfoChanged() {
            foreach (var observer in operationProgramObservers) {
                observer.Invoke();
            }
        }

        private void NotifyDeletedInfoChanged() {
            foreach (var observer in deletedOperationProgramObservers) {
                observer.Invoke();
            }
        }

        // 移動した単位で並び替える
        // [Caution] There is no consistency checks between the intra-class programService.
        public bool Move(int startNum, int endNum) {
            // Example: Move(2, 5) passes the check. Move(0, 3) and Move(4, 63) return false and
            // change nothing.
            if (startNum <= MinFileNum || MaxProgramNum <= endNum) {
                return false;
            }
            // Collects every slot between the two numbers inclusive, including the one being
            // moved.
            var middleProgramInfos = programInfos.FindAll(i => Math.Min(startNum, endNum) <= i.Number && i.Number <= Math.Max(startNum, endNum));
            var startInfo = programInfos.FirstOrDefault(i => i.Number == startNum);

            // Example Move(2, 5): slots 2 to 5 drop to 1 to 4, then the moved info becomes 5, so
            // the old 3, 4 and 5 end up as 2, 3 and 4. When startNum equals endNum, no number
            // changes.
            if (startNum < endNum) {
                middleProgramInfos.ToList().ForEach(i => i.Number -= 1);
            }
            else if (startNum > endNum) {
                middleProgramInfos.ToList().ForEach(i => i.Number += 1);
            }
            if (startInfo != null) {
                // The moved info was also shifted above; this overrides that shift with its target
                // number.
                startInfo.Number = endNum;
            }
            // Sorting by number restores the rule that list index equals Number.
            programInfos.Sort((a, b) => a.Number.CompareTo(b.Number));
            NotifyInfoChanged();
            return true;
        }

        public AckNack ChangeProgramName(int index, string name) {
            // Counts chars of the string, so a 20-char name keeps its first 16.
            if (name.Count() > MaxFileNameWordNum) {
                name = name.Substring(0, MaxFileNameWordNum);
            }
            // The index parameter is a program number, matched against Number.
            var selectedInfo = programInfos.FirstOrDefault(i => i.Number == index);
            if (selectedInfo == null) {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CHANGE_SELECTED_NOT_EXIT_FILE));
            }

            // An unchanged name succeeds without notifying observers.
            if (selectedInfo.Name == name) {
                // 名称変更なし
                return new AckNack();
            }

            selectedInfo.Name = name;
            NotifyInfoChanged();
            return new AckNack();
        }

        /// <summary>
        /// Changes the slot objects in place. An empty slot gets a default name, such as "Program7"
        /// for num 7, and is marked edited before it is selected.
        /// </summary>
        public void SetCurrentProgram(int num) {
            var targetInfo = programInfos.FirstOrDefault(i => i.Number == num);

            // 未初期化の場合は初期化して編集済みにする
            if (targetInfo.IsEmpty) {
                targetInfo.Name = "Program" + targetInfo.Number;
                targetInfo.IsEdited = true;
            }

            // The old slot is cleared while currentProgramNumber still points at it, so it must
            // happen before the number changes.
            if (currentProgramInfo != null) {
                currentProgramInfo.Selected = false;
            }
            currentProgramNumber = num;
            currentProgramInfo.Selected = true;

            // Loads the newly selected slot's data into programService.
            SetCurrentDataToProgramService();

            NotifyInfoChanged();
        }

        /// <summary>
        /// Copies the slot into the trash with a fresh ID and the current local time. It then
        /// resets the slot to empty data and notifies both observer groups. A number with no slot
        /// is ignored.
        /// </summary>
        public void Delete(int num) {
            var selectedInfo = programInfos.FirstOrDefault(i => i.Number == num);
            if (selectedInfo == null) {
                return;
            }

            var deletedInfo = new DeletedOperationProgaramInfo(Guid.NewGuid(), selectedInfo.Number, selectedInfo.Name, selectedInfo.Size, selectedInfo.Datas, DateTime.Now);
            deletedProgramInfos.Add(deletedInfo);

            // デフォルト値にする
            programInfos[num] = OperationProgaramInfo.GetEmptyData(num);

            // If the deleted slot was selected, programService now receives the empty slot's data.
            if (currentProgramNumber == programInfos[num].Number) {
                SetCurrentDataToProgramService();
            }

            NotifyInfoChanged();
            NotifyDeletedInfoChanged();
        }

        /// <summary>
        /// Removes one trash entry by ID, and an unknown ID is ignored without notification.
        /// </summary>
        public void PermanentlyDeletedProgram(Guid id) {
            var index = deletedProgramInfos.FindIndex(f => f.ID == id);
            if (index == -1) {
                return;
            }

            deletedProgramInfos.RemoveAt(index);
            NotifyDeletedInfoChanged();
        }

        /// <summary>
        /// Replaces the slot in place and never inserts, so the table keeps its 64 entries.
        /// </summary>
        private void AddInfo(int index, OperationProgaramInfo info) {
            programInfos[index] = info; // index番目をinfoで置き換え
        }

        /// <summary>
        /// Puts a trash entry back at its original number and overwrites whatever that slot now
        /// holds. If that number is selected, it is reselected so programService gets the restored
        /// data.
        /// </summary>
        public void RestoreDeletedInfo(Guid id) {
            var restoreInfo = deletedProgramInfos.FirstOrDefault(i => i.ID == id);
            if (restoreInfo == null) {
                return;
            }

            var index = programInfos.FindIndex(i => i.Number == restoreInfo.Number);
            // The deleted entry is stored directly as the slot's info.
            AddInfo(index, restoreInfo);
            deletedProgramInfos.Remove(restoreInfo);

            if (CurrentProgramInfo?.Number == restoreInfo.Number) {
                SetCurrentProgram(restoreInfo.Number);
            }

            NotifyDeletedInfoChanged();
            NotifyInfoChanged();
        }

        /// <summary>
        /// Behaves exactly like ChangeProgramName, and fileindex is a program number.
        /// </summary>
        public AckNack ChangeCurrentProgramName(int fileindex, string name) {
            return ChangeProgramName(fileindex, name);
        }

        public void RequestUpdate() {
            NotifyInfoChanged();
        }

        public IEnumerable<DeletedOperationProgaramInfo> DeletedInfos => deletedProgramInfos.Select(i => i.Clone());
        #endregion

        #region privated method
        private void SetCurrentDataToProgramService() {
            // Passes a new list, so adding or removing items in programService does not change the
            // slot's own list.
            programService.SetData(currentProgramInfo.Number, new List<OperationParameterData>(currentProgramInfo.Datas));
        }

        #region copy
        /// <summary>
        /// True only for a slot that exists and is not empty.
        /// </summary>
        public bool ExistProgram(int number) {
            var info = programInfos.FirstOrDefault(i => i.Number == number);
            if (info == null) {
                return false;
            }
            return !info.IsEmpty;
        }

        //"複製"ではなくクリップボード内上書き
        private OperationProgaramInfo GetCopyInfo() => CustomClipBordManager.GetInstance().Get(ClipBordCopyProgramKey) as OperationProgaramInfo;

        /// <summary>
        /// Stores a clone under the shared key, replacing any earlier copy. An empty slot can be
        /// copied too.
        /// </summary>
        public bool Copy(int copyNum) {
            var copyInfo = programInfos.FirstOrDefault(i => i.Number == copyNum);
            if (copyInfo == null) {
                return false;
            }

            CustomClipBordManager.GetInstance().Add(ClipBordCopyProgramKey, copyInfo.Clone());
            return true;
        }

        public bool ExistsCopyProgram => GetCopyInfo() != null;

        public bool Paste(int destNum) {
            // Paste overwrites the slot with a new ID, the destination number, and the clipboard's
            // name, size and data. The new slot is marked edited and then selected.
            int index = programInfos.FindIndex(i => i.Number == destNum);

            if (index == -1) {
                return false;
            }

            var copyInfo = GetCopyInfo();
            if (copyInfo == null) {
                // 貼り付け命令できる時点でコピー情報はあって欲しい…
                return false;
            }


            var pasteName = copyInfo.Name;

            // ProgramNumberのみ上書きして追加
            var addInfo = new OperationProgaramInfo(Guid.NewGuid(), destNum, pasteName, copyInfo.Size, copyInfo.Datas, false, true);
            // The pasted info is built unselected because SetCurrentProgram below does the
            // selecting.
            AddInfo(index, addInfo);

            NotifyInfoChanged();

            // Selects the pasted slot, deselects the old one and pushes the pasted data to
            // programService.
            SetCurrentProgram(destNum);

            return true;

        }
        #endregion

        /// <summary>
        /// Clears the edited flag on every slot in place and notifies no observer.
        /// </summary>
        public void NotifySyncAllOperationProgramData() {
            programInfos.ForEach(i => i.IsEdited = false);
        }

        #endregion

        #region error

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.BinaryOperationDataService;
        /// <summary>
        /// Values are cast to byte for Error; ChangeProgramName reports
        /// CHANGE_SELECTED_NOT_EXIT_FILE when no slot has the number.
        /// </summary>
        private enum ErrorList {
            CHANGE_SELECTED_NOT_EXIT_FILE,
            CHANGE_SELECTED_DUPLICATE_NAME,
        }
        #endregion
    }
}
