/*
 * Plain container for a named build: a class skill and five integer stats. OverwriteStats copies
 * all seven fields from another instance into this one, so existing references see the new values.
 */
using UnityEngine;

public class MenuStatHolder {
    #region Public Fields
    public string Name;
    public ClassSkillName Skill;
    public int Str;
    public int Dex;
    public int Agi;
    public int Vit;
    public int Luk;
    #endregion

    #region Constructors
    public MenuStatHolder() {

    }

    public MenuStatHolder(string name, ClassSkillName specialSkill, int str, int dex, int agi, int vit, int luk) {
        Name = name;
        Skill = specialSkill;
        Str = str;
        Dex = dex;
        Agi = agi;
        Vit = vit;
        Luk = luk;
    }
    #endregion

    public void OverwriteStats(MenuStatHolder build) {
        Name = build.Name;
        Skill = build.Skill;
        Str = build.Str;
        Dex = build.Dex;
        Agi = build.Agi;
        Vit = build.Vit;
        Luk = build.Luk;
    }
}
