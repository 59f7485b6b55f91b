/*
 * Holds one character's saved parameters as a serializable class and persists it as JSON text
 * through Unity's JsonUtility. Save writes the current field values to a file, replacing it. Load
 * reads them back, and returns a fresh instance when the file is empty or did not exist.
 */
using System;
using System.IO;
using UnityEngine;

namespace Game2D.Game
{
    [Serializable]
    public class PeopleParam
    {
        public string peopleName;
        public bool[] perks;
        public int iconNumber;
        public int missoinCompeted;

        private void Start()
        {
        }
        public void Save(string path)
        {
            // FileMode.Create truncates an existing file, so the written JSON fully replaces
            // earlier contents.
            using (FileStream stream = new FileStream(path, FileMode.Create))
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(JsonUtility.ToJson(this));
            }
        }
        public static PeopleParam Load(string path)
        {
            // OpenOrCreate makes a missing file as an empty one, so a first run reaches the
            // zero-length branch below instead of throwing.
            using (FileStream stream = new FileStream(path, FileMode.OpenOrCreate))
            {
                if (stream.Length > 0)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        return JsonUtility.FromJson<PeopleParam>(reader.ReadToEnd());
                    }
                }
                else
                {
                    Debug.LogError("Не найдены сохраненные данные. Созданы новые");
                    // The fallback instance has twelve perk flags, all false; the name stays null
                    // and the integers stay zero.
                    return new PeopleParam
                    {
                        perks = new bool[12]
                    };
                }
            }
        }

        private void Update()
        {
        }
    }
}
