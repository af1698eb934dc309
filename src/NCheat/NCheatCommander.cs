/*
 * Turns a typed cheat line such as "/setgold 500" into a command object that exposes its name and
 * parameters in several forms. TransformationCommand finds the first known name preceded by a
 * slash. It collects the space-separated words after that name into a comma-joined string and
 * hands the string to NCheatCommand. The NCheatCommand constructor splits the string back into a
 * name and an ordered list of non-empty parameters. The two static name tables are shared state:
 * the local table is searched first, and IsNetCheat also uses it to classify a parsed command. The
 * ParamTo helpers read parameters by position and return zero instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace NCheat {
    public static class NCheatCommander {
        /// <summary>
        /// Searched first by TransformationCommand; a command whose name is exactly one of these
        /// entries reports IsNetCheat as false.
        /// </summary>
        public static readonly string[] CheatCommand_Local = {
            "?",            // 치트 리스트
            "showcard",     // 카드 보이기
            "showitem",     // 아이템 보이기
            "god",          // 무적
            "devil",        // 영웅 체력 1로
            "gspeed",       // 게임 속도
        };

        /// <summary>
        /// Searched only when no local name matched. Any name not in the local table counts as a
        /// net cheat, even one missing from this list.
        /// </summary>
        public static readonly string[] CheatCommand_Net = {
            "setlevel",     // 레벨 변경
            "addexp",       // 경험치 추가
            "setgold",      // 골드 변경
            "setcash",      // 캐시 변경
            "sett",         // 시간 변경
            "setd",         // 일 변경
            "openallmap",   // 모든 맵 오픈

            "compallmap",     // 모든 맵 클리어  : 구버전
            "gostageclear",   // 맵의 스테이지과 클리어상태 셋팅

            "resetmap",     // 클리어 정보 리셋

            "epicd",        // 월드보스(에픽) 스케줄 초기화...
            "inittuto",     // 튜토리얼 정보 초기화
            "nextday",      // 일 1일 추가
            "resetmission", // 미션 리셋

            //// 퀘스트

            "addq",         // 퀘스트 추가 (퀘스트 인덱스 String)
            "compq",        // 퀘스트 클리어 체크 (퀘스트 인덱스 String)
            "nextq",        // 퀘스트 다음단계 체크 (퀘스트 인덱스 String)

            //// 영웅
            "heroexp",      // 지정 영웅의 경험치
            "getallh",      // 모든 영웅 획득

            //// 카드

            "inclr",        // 카드 전진
            //                      (카드 index, 카드 레벨)

            //// 아이템
            "additem",      // 아이템 가져가기 (아이템 index)
            "getalli",      // 모든 아이템 가져가기

            //// 메일
            "resetMail",    // 메일 갱신하기

            "posttime",     // 광고 제한 초기화

            //// 이동
            "warp",         //station warp (키)
            "csrr",         //cooldown skip rate
            "copen",        //cheat open shop
            "creset",       //reset time
            "mreset",       //reset maintenant
            "sreset",       //reset reservation
            "sd",           //set day
            "swarp",        //set warp part
            "epicchance",   //월드보스 보상 초척이
            "setguildgold",
            "glc",           // 공격대 장 체인지 GuildLeaderChange
            "gsc",           // 서브 공격대장 체인지 GuildSubLeaderChange
            "guildmembercontrib",           // 내 길드 기여도 한번에 만땅
            "guildtax"           // 길드 클랜 세금내기 눌러줌
        };

        /// <summary>
        /// Returns null for null or empty input, or when no slash-prefixed name from either table
        /// occurs in it; otherwise builds the comma-joined raw form and wraps it in a command.
        /// </summary>
        public static NCheatCommand TransformationCommand(string input_value) {
            if(string.IsNullOrEmpty(input_value))
                return null;

            string found_command = string.Empty;
            int found_index = -1;
            // Matching looks for a substring, not a whole word: the first entry in array order
            // whose "/name" occurs anywhere in the input wins. An earlier entry that is a prefix
            // of a later one would shadow it, and any text before the slash is ignored.
            foreach(string local_command in CheatCommand_Local) {
                found_index = input_value.IndexOf(string.Format("/{0}", local_command));
                if(found_index < 0)
                    continue;

                found_command = local_command;
                break;
            }

            if(string.IsNullOrEmpty(found_command)) {
                foreach(string net_command in CheatCommand_Net) {
                    found_index = input_value.IndexOf(string.Format("/{0}", net_command));
                    if(found_index < 0)
                        continue;

                    found_command = net_command;
                    break;
                }
            }

            if(string.IsNullOrEmpty(found_command))
                return null;

            string[] splits = null;
            if(input_value.Length > found_command.Length) {
                // The extra one skips the slash. Example: "/setgold 500" gives found_index 0 and
                // start 0 + 7 + 1 = 8, so rest is " 500".
                int start = found_index + found_command.Length + 1;
                string rest = input_value.Substring(start, input_value.Length - start);
                // Splitting on single spaces yields empty pieces for leading or repeated spaces,
                // e.g. " 500" becomes ["", "500"]; the loop below drops them.
                if(!string.IsNullOrEmpty(rest))
                    splits = rest.Split(' ');
            }

            string raw_data = found_command;
            if(splits != null) {
                for(int i = 0; i < splits.Length; i ++) {
                    if(string.IsNullOrEmpty(splits[i]))
                        continue;

                    // Example: "/inclr 12 3" becomes "inclr,12,3". A comma typed inside an
                    // argument splits it into two parameters when the constructor parses this
                    // string.
                    raw_data = string.Format("{0},{1}", raw_data, splits[i]);
                }
            }

            return new NCheatCommand(raw_data);
        }

        #region # Command Data #
        /// <summary>
        /// Holds a command name and its ordered parameters, parsed from a comma-separated raw
        /// string whose first field is the name.
        /// </summary>
        public class NCheatCommand {
            private enum CommandType {
                OneShot = 0,
                Toggle,
                Max
            }

            private string command = null;

            private List<string> param = new List<string>();

            /// <summary>
            /// rawData must not be null; Parse guards that case. Example: "inclr,12,3" gives
            /// command "inclr" with parameters "12" and "3". Empty fields, as in "a,,b", are
            /// dropped by SetParam, so later parameters shift down.
            /// </summary>
            public NCheatCommand(string rawData) {
                var splits = rawData.Split(',');
                if(splits != null) {
                    for(int i = 0; i < splits.Length; i ++) {
                        if(i == 0) { // 맨 첫번째는 Command
                            command = splits[i];
                        } else {
                            SetParam(splits[i]);
                        }
                    }
                }
            }

            public bool IsNetCheat {
                get {
                    // Uses an exact ordinal comparison, so "god" is local, while "setgold" or an
                    // unlisted name such as "foo" counts as a net cheat.
                    return Array.FindIndex(CheatCommand_Local, (s) => { return string.Equals(s, command); }) < 0;
                }
            }

            public string Command {
                get { return command; }
            }

            /// <summary>
            /// Rebuilds the comma-joined form, the inverse of the constructor: a command built from
            /// "setgold,500" returns "setgold,500".
            /// </summary>
            public string transformation {
                get {
                    var temp = command;
                    for(int i = 0; i < param.Count; i ++) {
                        if(string.IsNullOrEmpty(param[i]))
                            continue;

                        temp = string.Format("{0},{1}", temp, param[i]);
                    }

                    return temp;
                }
            }

            /// <summary>
            /// Example: "god" gives "command_god"; "?" is replaced by "list", giving
            /// "command_list".
            /// </summary>
            public string eval {
                get {
                    var temp = command;
                    if(string.Equals(temp, "?"))
                        temp = "list";
                    return string.Format("command_{0}", temp);
                }
            }

            /// <summary>
            /// Same mapping as eval with a "toggle_" prefix, e.g. "toggle_gspeed" or "toggle_list".
            /// </summary>
            public string eval_toggle {
                get {
                    var temp = command;
                    if(string.Equals(temp, "?"))
                        temp = "list";
                    return string.Format("toggle_{0}", temp);
                }
            }

            public int param_count {
                get { return param.Count; }
            }

            /// <summary>
            /// Returns null for null or empty input; the constructor itself would throw on null.
            /// </summary>
            public static NCheatCommand Parse(string rawData) {
                if(string.IsNullOrEmpty(rawData))
                    return null;

                return new NCheatCommand(rawData);
            }

            public void ClearParam() {
                param.Clear();
            }

            /// <summary>
            /// Ignores null or empty values, so parameter positions count only non-empty entries.
            /// </summary>
            public void SetParam(string col) {
                if(string.IsNullOrEmpty(col))
                    return;

                param.Add(col);
            }
            /// <summary>
            /// An index past the end returns an empty string. The index must not be negative,
            /// because the list indexer throws for that.
            /// </summary>
            public string GetParam(int index) {
                if(index < param.Count) {
                    return param[index];
                }
                return string.Empty;
            }

            /// <summary>
            /// Each ParamTo helper returns 0 for a missing index and for text that fails to parse
            /// or overflows the type, e.g. "70000" here or "-1" in the unsigned variants. A result
            /// of 0 therefore can't be told apart from a literal zero.
            /// </summary>
            public System.Int16 ParamToInt16(int index) {
                if(index >= param.Count)
                    return 0;

                System.Int16 value = 0;
                try {
                    value = System.Convert.ToInt16(param[index]);
                } catch(Exception e) {
                    return 0;
                }

                return value;
            }

            public System.UInt16 ParamToUInt16(int index) {
                if(index >= param.Count)
                    return 0;

                System.UInt16 value = 0;
                try {
                    value = System.Convert.ToUInt16(param[index]);
                } catch(Exception e) {
                    return 0;
                }

                return value;
            }

            public System.Int32 ParamToInt32(int index) {
                if(index >= param.Count)
                    return 0;

                System.Int32 value = 0;
                try {
                    value = System.Convert.ToInt32(param[index]);
                } catch(Exception e) {
                    return 0;
                }

                return value;
            }

            public System.UInt32 ParamToUInt32(int index) {
                if(index >= param.Count)
                    return 0;

                System.UInt32 value = 0;
                try {
                    value = System.Convert.ToUInt32(param[index]);
                } catch(Exception e) {
                    return 0;
                }

                return value;
            }

            public System.Int64 ParamToInt64(int index) {
                if(index >= param.Count)
                    return 0;

                System.Int64 value = 0;
                try {
                    value = System.Convert.ToInt64(param[index]);
                } catch(Exception e) {
                    return 0;
                }

                return value;
            }

            public System.UInt64 ParamToUInt64(int index) {
                if(index >= param.Count)
                    return 0;

                System.UInt64 value = 0;
                try {
                    value = System.Convert.ToUInt64(param[index]);
                } catch(Exception e) {
                    return 0;
                }

                return value;
            }

            /// <summary>
            /// Convert.ToSingle follows the current culture's number format, so the same text can
            /// parse differently on differently configured devices.
            /// </summary>
            public float ParamToSingle(int index) {
                if(index >= param.Count)
                    return 0;

                float value = 0;
                try {
                    value = System.Convert.ToSingle(param[index]);
                } catch(Exception e) {
                    return 0;
                }

                return value;
            }
        }
        #endregion
    }
}
