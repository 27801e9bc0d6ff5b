/*
 * Loads a JSON question config once, indexes its questions by book id and by character type, and
 * hands out sets of up to three questions per request while tracking which ones were already shown
 * or asked. Init fills two lookup tables: book id to character types, and character type to all
 * its questions. GetThreeQuestion checks a book and type pair with IsExistQuestion, splits the
 * type's questions into StudyTarget and Self groups, and picks from each through
 * GetOneBestQuestion, which prefers questions missing from the per-type shown and asked lists.
 * Questions are matched across these lists by their ToString text rather than by reference. Init
 * must run before any lookup can return questions.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace EBookPlugin.Scripts.AI
{
    public class AIQuestionManager
    {
        public const string CONFIG_RELATIVE_PATH = "EBook/AI/AIQuestionConfig.json";
        /// <summary>
        /// Maps a book id to the character types that have at least one question for that book; one
        /// config entry can name several books separated by ';'.
        /// </summary>
        private Dictionary<string, List<EBookWindow.CharacterType>> _dicBookCharacter = new Dictionary<string, List<EBookWindow.CharacterType>>();
        /// <summary>
        /// Maps a character type to every question of that type from all books together, so lookups
        /// here are not narrowed by book.
        /// </summary>
        private Dictionary<EBookWindow.CharacterType, List<QuestionData>> _dicCharacterAllQuestion = new Dictionary<EBookWindow.CharacterType, List<QuestionData>>();
        /// <summary>
        /// Holds per-type questions recorded through AddAskedQuestion. A type has no entry until
        /// its first call, and until then the 'not asked' helpers return null for it.
        /// </summary>
        private Dictionary<EBookWindow.CharacterType, List<QuestionData>> _dicCharacterAskedQuestion = new Dictionary<EBookWindow.CharacterType, List<QuestionData>>();
        /// <summary>
        /// Holds per-type questions already returned by GetThreeQuestion, filled through
        /// AddShowedQuestion. A type has no entry until its first question is shown.
        /// </summary>
        private Dictionary<EBookWindow.CharacterType, List<QuestionData>> _dicCharacterShowedQuestion = new Dictionary<EBookWindow.CharacterType, List<QuestionData>>();
        private static AIQuestionManager instance;
        /// <summary>
        /// Created on the first get, with no locking around the check.
        /// </summary>
        public static AIQuestionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AIQuestionManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Holds the result of the latest full pick and starts empty. GetThreeQuestion returns this
        /// same list object while isReturnLastQues is set.
        /// </summary>
        private List<QuestionData> listLastShowQuestion = new List<QuestionData>();
        public bool isReturnLastQues;
        public bool hasInit;

        /// <summary>
        /// Reads the file at path and builds the lookup tables. A missing file only logs an error
        /// and leaves hasInit false, so a later call can try again.
        /// </summary>
        public void Init(string path)
        {
            if (hasInit)
            {
                return;
            }
            if (File.Exists(path))
            {
                // Set before parsing, so once the file exists, every later call returns at once
                // even if the parse yields null.
                hasInit = true;
                string jsonstr = File.ReadAllText(path);
                QuestionsData data = JsonConvert.DeserializeObject<QuestionsData>(jsonstr);
                if (data == null)
                {
                    return;
                }
                foreach (QuestionData item in data.Questions)
                {
                    // Entries with an empty BookId or CharacterType are skipped. Enum.Parse needs
                    // CharacterType to match a member name of the enum and throws otherwise.
                    if (!string.IsNullOrEmpty(item.BookId) && !string.IsNullOrEmpty(item.CharacterType))
                    {
                        // Example: BookId "b1;b2" with type T adds T under both b1 and b2, but the
                        // question itself is stored only once under T.
                        string[] bookdIds = item.BookId.Split(';');
                        EBookWindow.CharacterType type = (EBookWindow.CharacterType)Enum.Parse(typeof(EBookWindow.CharacterType), item.CharacterType);
                        foreach (var bookId in bookdIds)
                        {
                            if (!_dicBookCharacter.TryGetValue(bookId,out List<EBookWindow.CharacterType> types))
                            {
                                types = new List<EBookWindow.CharacterType>();
                                _dicBookCharacter.Add(bookId, types);
                            }
                            if (!types.Contains(type))
                            {
                                types.Add(type);
                                _dicBookCharacter[bookId] = types;
                            }
                        }
                        if (!_dicCharacterAllQuestion.TryGetValue(type, out List<QuestionData> listChacterQs))
                        {
                            listChacterQs = new List<QuestionData>();
                            _dicCharacterAllQuestion.Add(type, listChacterQs);
                        }
                        // This duplicate check uses List.Contains, which relies on QuestionData's
                        // Equals, not the ToString comparison used by the other methods.
                        if (!listChacterQs.Contains(item))
                        {
                            listChacterQs.Add(item);
                            _dicCharacterAllQuestion[type] = listChacterQs;
                        }
                    }
                }
                Debug.LogWarning( "AI问题配置初始化完成");
            }
            else
            {
                Debug.LogError(path + "AI问题配置文件不存在");
            }
        }

        /// <summary>
        /// 获取明日之星，阅读助手，学习目标的问题
        /// </summary>
        /// <param name="targetBookld"></param>
        /// <param name="targetCharacterType"></param>
        /// <returns></returns>
        public List<QuestionData> GetThreeQuestion(string targetBookld, EBookWindow.CharacterType targetCharacterType)
        {
            // Returns null when the book is not linked to this type, or when the type lacks a
            // StudyTarget or a Self question. The flag is tested after the pair check, so the
            // cached list is returned only for a linked pair.
            if (!IsExistQuestion(targetBookld, targetCharacterType, 1))
            {
                return null;
            }
            if (isReturnLastQues)
            {
                return listLastShowQuestion;
            }
            List<QuestionData> list = new List<QuestionData>();
            if (!_dicCharacterAllQuestion.TryGetValue(targetCharacterType, out List<QuestionData> listallQuestion))
            {
                return null;
            }
            // GetAllSpecialQuestions builds a new list, so removing from it below leaves
            // _dicCharacterAllQuestion unchanged.
            List<QuestionData> listStudyTargetQues= GetAllSpecialQuestions(listallQuestion, "StudyTarget");
            if (listStudyTargetQues == null || listStudyTargetQues.Count==0)
            {
                return null;
            }
            List<QuestionData> listSelfQues= GetAllSpecialQuestions(listallQuestion, "Self");
            if (listSelfQues == null || listSelfQues.Count == 0)
            {
                return null;
            }
            //1、Home学习目标
            QuestionData studyTargetQues1= GetOneBestQuestion(targetCharacterType, listStudyTargetQues);
            if (studyTargetQues1 != null)
            {
                list.Add(studyTargetQues1);
                AddShowedQuestion(targetCharacterType, studyTargetQues1);
                // Drops the first pick from the local StudyTarget list, matched by ToString, so
                // the second pick cannot repeat it. With a single StudyTarget question the list
                // becomes empty, the second pick is null, and the result holds only two questions.
                listStudyTargetQues.Remove(listStudyTargetQues.Find(temp => temp.ToString().Equals(studyTargetQues1.ToString())));
            }
            //2、学习目标(学习目标添加两个)
            QuestionData studyTargetQues2 = GetOneBestQuestion(targetCharacterType, listStudyTargetQues);
            if (studyTargetQues2 != null)
            {
                list.Add(studyTargetQues2);
                AddShowedQuestion(targetCharacterType, studyTargetQues2);
            }
            //3、自我认知
            QuestionData selfQues = GetOneBestQuestion(targetCharacterType, listSelfQues);
            if (selfQues != null)
            {
                list.Add(selfQues);
                AddShowedQuestion(targetCharacterType, selfQues);
            }
            // Shuffled so the StudyTarget and Self questions come back in random order. The
            // shuffled copy is what gets cached for isReturnLastQues.
            listLastShowQuestion = RandomSortList(list);
            return listLastShowQuestion;
        }

        /// <summary>
        /// True only when the book id maps to the type and the type has at least min questions
        /// overall; the count is per type, not per book. An unknown book id, including any id
        /// queried before Init, gives false.
        /// </summary>
        public bool IsExistQuestion(string targetBookld, EBookWindow.CharacterType targetCharacterType, int min = 1)
        {
            if (!_dicBookCharacter.TryGetValue(targetBookld, out List<EBookWindow.CharacterType> types))
            {
                return false;
            }
            if (types == null || types.Count == 0)
            {
                return false;
            }
            if (!types.Contains(targetCharacterType))
            {
                return false;
            }
            if (!_dicCharacterAllQuestion.TryGetValue(targetCharacterType, out List<QuestionData> listData))
            {
                return false;
            }
            if (listData.Count < min)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取指定的所有问题
        /// </summary>
        /// <param name="listQues"></param>
        /// <param name="questionType"></param>
        /// <returns></returns>
        private List<QuestionData> GetAllSpecialQuestions(List<QuestionData> listQues, string questionType)
        {
            // Null and empty input both give null rather than an empty list, and GetThreeQuestion
            // treats the two alike.
            if (listQues == null)
            {
                return null;
            }
            if (listQues.Count == 0)
            {
                return null;
            }
            List<QuestionData> listStudyTargetQues = new List<QuestionData>();
            foreach (var item in listQues)
            {
                // Exact, case-sensitive match on QuestionType, such as "StudyTarget" or "Self".
                if (item.QuestionType.Equals(questionType))
                {
                    listStudyTargetQues.Add(item);
                }
            }
            return listStudyTargetQues;
        }

        /// <summary>
        /// 获取没有被问过的问题
        /// </summary>
        /// <param name="characterType"></param>
        /// <param name="listQuestionDatas"></param>
        /// <returns></returns>
        private QuestionData GetOneNotAskedQuestion(EBookWindow.CharacterType characterType,List<QuestionData> listQuestionDatas)
        {
            if (listQuestionDatas == null)
            {
                return null;
            }
            if (listQuestionDatas.Count == 0)
            {
                return null;
            }
            // When the type has no asked list, this returns null instead of the whole input, and
            // GetOneBestQuestion falls through to its next step.
            if (!_dicCharacterAskedQuestion.TryGetValue(characterType, out List<QuestionData> listAskedQuestion))
            {
                return null;
            }
            List<QuestionData> listFinal = CompareQuestionDataList(listQuestionDatas, listAskedQuestion);
            if (listFinal != null && listFinal.Count>0)
            {
                // Shuffling and taking the first element gives a random pick.
                listFinal = RandomSortList(listFinal);
                return listFinal[0];
            }
            return null;
        }
        /// <summary>
        /// 获取指定类型的未被问过的问题
        /// </summary>
        /// <param name="characterType"></param>
        /// <param name="listQuestionDatas"></param>
        /// <returns></returns>
        private List<QuestionData> GetListNotAskedQuestion(EBookWindow.CharacterType characterType, List<QuestionData> listQuestionDatas=null)
        {
            List<QuestionData> list1;
            // Without a list argument, the type's full question set is used.
            if (listQuestionDatas == null)
            {
                _dicCharacterAllQuestion.TryGetValue(characterType, out list1);
            }
            else
            {
                list1 = listQuestionDatas;
            }
            _dicCharacterAskedQuestion.TryGetValue(characterType, out List<QuestionData> list2);
            // Gives null when either list is missing, which includes the time before anything was
            // asked for this type.
            return CompareQuestionDataList(list1, list2);
        }
        /// <summary>
        /// 获取没有被显示过的问题
        /// </summary>
        /// <param name="characterType"></param>
        /// <param name="listQuestionDatas"></param>
        /// <returns></returns>
        private QuestionData GetOneNotShowedQuestion(EBookWindow.CharacterType characterType, List<QuestionData> listQuestionDatas)
        {
            if (listQuestionDatas == null)
            {
                return null;
            }
            if (listQuestionDatas.Count == 0)
            {
                return null;
            }
            // This has the same null rule as the asked variant: with no shown list for the type,
            // the result is null.
            if (!_dicCharacterShowedQuestion.TryGetValue(characterType, out List<QuestionData> listShowedQuestion))
            {
                return null;
            }
            List<QuestionData> listFinal = CompareQuestionDataList(listQuestionDatas, listShowedQuestion);
            if (listFinal != null && listFinal.Count > 0)
            {
                listFinal = RandomSortList(listFinal);
                return listFinal[0];
            }
            return null;
        }
        /// <summary>
        /// 获取指定类型的未被显示过的问题
        /// </summary>
        /// <param name="characterType"></param>
        /// <param name="listQuestionDatas"></param>
        /// <returns></returns>
        private List<QuestionData> GetListNotShowedQuestion(EBookWindow.CharacterType characterType, List<QuestionData> listQuestionDatas = null)
        {
            List<QuestionData> list1;
            if (listQuestionDatas == null)
            {
                _dicCharacterAllQuestion.TryGetValue(characterType, out list1);
            }
            else
            {
                list1 = listQuestionDatas;
            }
            _dicCharacterShowedQuestion.TryGetValue(characterType, out List<QuestionData> list2);
            return CompareQuestionDataList(list1, list2);
        }

        private QuestionData GetRandomQuestion(List<QuestionData> listQuestionDatas)
        {
            if (listQuestionDatas == null)
            {
                return null;
            }
            if (listQuestionDatas.Count == 0)
            {
                return null;
            }
            // Uses a fresh generator seeded from GetRandomSeed on each call. Next(0, Count) gives
            // an index from 0 to Count-1.
            System.Random random = new System.Random(GetRandomSeed());
            int p = random.Next(0, listQuestionDatas.Count);
            return listQuestionDatas[p];
        }

        /// <summary>
        /// Reads four bytes from the system cryptographic generator and reinterprets them as an
        /// int, so the seed may be negative, which System.Random accepts.
        /// </summary>
        public static int GetRandomSeed()
        {
            byte[] bytes = new byte[4];
            System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
            rng.GetBytes(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// 比较两个集合，并返回第一个集合中与第二个集合中元素不重复的元素集合
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        private List<QuestionData> CompareQuestionDataList(List<QuestionData> list1, List<QuestionData> list2)
        {
            // Returns null if either list is null, while an empty list2 returns a copy of list1.
            // Items are matched by ToString text, so two distinct objects with equal text count as
            // the same question.
            if (list1 == null || list2 == null)
            {
                return null;
            }
            List<QuestionData> listResult = new List<QuestionData>();
            foreach (var item in list1)
            {
                if (list2.Find(temp => temp.ToString().Equals(item.ToString())) == null)
                {
                    listResult.Add(item);
                }
            }
            return listResult;
        }
        /// <summary>
        /// 查找两个集合中相同的元素
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        private List<QuestionData> FindCommonQuestionDataList(List<QuestionData> list1, List<QuestionData> list2)
        {
            if (list1 == null || list2 == null)
            {
                return null;
            }
            List<QuestionData> listResult = new List<QuestionData>();
            // Walks the longer list (list2 on a tie) and keeps each of its items that has a
            // ToString match in the other list, so the result takes its objects and order from
            // that list. Example: list1 [A,B,C] and list2 [B] walks list1 and returns [B] taken
            // from list1.
            if (list1.Count > list2.Count)
            {
                for (int i = 0; i < list1.Count; i++)
                {
                    if (list2.Find(temp => temp.ToString().Equals(list1[i].ToString())) != null)
                    {
                        listResult.Add(list1[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < list2.Count; i++)
                {
                    if (list1.Find(temp => temp.ToString().Equals(list2[i].ToString())) != null)
                    {
                        listResult.Add(list2[i]);
                    }
                }
            }
            return listResult;
        }

        /// <summary>
        /// 随机排序
        /// </summary>
        public static List<T> RandomSortList<T>(List<T> ListT)
        {
            System.Random random = new System.Random();
            List<T> newList = new List<T>();
            if (ListT != null)
            {
                foreach (T item in ListT)
                {
                    // Inserts each item at a random position from 0 to the current count, giving a
                    // shuffled copy. The input is left unchanged and null gives an empty list.
                    // Example: A into [] at 0 gives [A], B at 0 gives [B,A], and C at 2 gives
                    // [B,A,C].
                    newList.Insert(random.Next(newList.Count + 1), item);
                }
            }
            return newList;
        }

        /// <summary>
        /// 添加已被问过的问题
        /// </summary>
        /// <param name="type"></param>
        /// <param name="questionData"></param>
        public void AddAskedQuestion(EBookWindow.CharacterType type, QuestionData questionData)
        {
            // Creates the type's list on first use, adds the question unless one with the same
            // ToString text is already there, and stores the list back. Within this class it is
            // the only code that fills the asked lists.
            _dicCharacterAskedQuestion.TryGetValue(type, out List<QuestionData> listAsked);
            if (listAsked == null)
            {
                listAsked = new List<QuestionData>();
            }
            if (listAsked.Find(temp => temp.ToString().Equals(questionData.ToString())) == null)
            {
                listAsked.Add(questionData);
            }
            _dicCharacterAskedQuestion[type] = listAsked;
        }

        /// <summary>
        /// 添加已被显示过的问题
        /// </summary>
        /// <param name="type"></param>
        /// <param name="questionData"></param>
        public void AddShowedQuestion(EBookWindow.CharacterType type, QuestionData questionData)
        {
            // Follows the same steps as AddAskedQuestion for the shown lists. GetThreeQuestion
            // calls it for every question it returns.
            _dicCharacterShowedQuestion.TryGetValue(type, out List<QuestionData> listShowed);
            if (listShowed == null)
            {
                listShowed = new List<QuestionData>();
            }
            if (listShowed.Find(temp => temp.ToString().Equals(questionData.ToString())) == null)
            {
                listShowed.Add(questionData);
            }
            _dicCharacterShowedQuestion[type] = listShowed;
        }

        /// <summary>
        /// Tries four steps in order and returns the first non-null pick. Steps 1 to 3 return null
        /// while the type has no asked or shown list, so the first call for a type picks at random
        /// from the whole input. Later picks in the same GetThreeQuestion call reach step 2 once
        /// the shown list exists. Step 1 needs both lists.
        /// </summary>
        public QuestionData GetOneBestQuestion(EBookWindow.CharacterType targetCharacterType,List<QuestionData> listQuestionDatas)
        {
            //1、获取未被问过且未被显示的问题
            List<QuestionData> list0 = FindCommonQuestionDataList(GetListNotAskedQuestion(targetCharacterType, listQuestionDatas), GetListNotShowedQuestion(targetCharacterType, listQuestionDatas));
            QuestionData questionData = GetRandomQuestion(list0);
            if (questionData != null)
            {
                return questionData;
            }
            //2、获取未被显示的问题
            questionData = GetOneNotShowedQuestion(targetCharacterType, listQuestionDatas);
            if (questionData != null)
            {
                return questionData;
            }
            //3、未被问过的问题
            questionData = GetOneNotAskedQuestion(targetCharacterType, listQuestionDatas);
            if (questionData != null)
            {
                return questionData;
            }
            //4、从全部问题中随机获取
            questionData = GetRandomQuestion(listQuestionDatas);
            return questionData;
        }

    }
}
