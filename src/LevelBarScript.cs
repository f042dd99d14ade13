/*
 * Fills a segmented bar: the first lvl images take lvlcolor and the rest turn white, so
 * SetLevel(3) on five segments colours three and whitens two.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBarScript : MonoBehaviour
{
    [SerializeField] Image[] levels;
    public Color lvlcolor;

    public void SetLevel(int lvl)
    {
        for (int i = 0; i < lvl; i++)
        {
            levels[i].color = lvlcolor;
        }

        for (int i = lvl; i < levels.Length; i++)
        {
            levels[i].color = Color.white;
        }
    }
}
