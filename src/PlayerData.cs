/*
 * Plain holder of a player's name, class skill and five stats; SetValues copies the skill and
 * stats from another instance but leaves Name unchanged.
 */
using UnityEngine;

public class PlayerData
{
    public string Name;
    public ClassSkillName ClassSkill;
    public int Str;
    public int Dex;
    public int Agi;
    public int Vit;
    public int Luk;

    public PlayerData()
    {
        
    }
    
    public void SetValues(PlayerData data)
    {
        this.ClassSkill = data.ClassSkill;
        this.Str = data.Str;
        this.Dex = data.Dex;
        this.Agi = data.Agi;
        this.Vit = data.Vit;
        this.Luk = data.Luk;
    }
}
