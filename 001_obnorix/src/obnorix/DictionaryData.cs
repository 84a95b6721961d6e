/*
 * Holds a WordsDictionary set by AddData and checks words against its words collection; AddData
 * must run first, because dictionaryList starts null.
 */
namespace obnorix
{
    public class DictionaryData
    {
        private WordsDictionary dictionaryList;

        public DictionaryData()
        {
        }

        public bool IsValidWord(string word)
        {
            return dictionaryList.words.Contains(word);
        }

        public void AddData(WordsDictionary data)
        {
            dictionaryList = data;
        }
    }
}
