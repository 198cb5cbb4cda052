/*
 * One credits section: a title and its content. buildGameObject instantiates the section prefab,
 * whose first Text shows the title and second the content. Each content line is trimmed; with
 * separateLines each line gets a content child of its own, 50 units below the one before.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrariNix.UI
{
    public class Section
    {
        private const float lineSpacing = 50f;

        private string title;
        private string[] lines;
        private bool separateLines;

        public Section(string title, string content, bool separateLines)
        {
            this.title = title;
            this.separateLines = separateLines;
            lines = content.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim();
            }
        }

        public GameObject buildGameObject(GameObject prefab)
        {
            GameObject section = Object.Instantiate(prefab);
            Text[] texts = section.GetComponentsInChildren<Text>(true);
            texts[0].text = title;

            Text content = texts[1];
            content.text = separateLines ? lines[0] : string.Join("\n", lines);
            for (int i = 1; separateLines && i < lines.Length; i++)
            {
                Text line = Object.Instantiate(content, content.transform.parent);
                line.text = lines[i];
                line.name = content.name;
                line.transform.localPosition = content.transform.localPosition + new Vector3(0, -lineSpacing * i);
            }
            return section;
        }
    }
}
