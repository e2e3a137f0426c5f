/*
 * Lays out a level-select grid with one cell per level, in row-major order. Levels below the
 * unlocked count become fading UIButtonLevel buttons whose texture depends on the stars earned,
 * and the rest become locked panels. A Back button is added last. The grid rebuilds on ShowUI when
 * the unlocked count has changed, and it turns a level button's click into a scene load.
 */
using UnityEngine;

public class UIGrid : UIFrame {

    public Texture[] unlockedLevelTex;
    public Texture lockedLevelTex;
    public Texture backButton;

    public Font font;

    public int rows = 1;
    public int cols = 1;
    public Vector2 buttonSize = new Vector2(0.1f,0.1f);

    public int unlockedLevels = 2;

    Color textColor = new Color(0.9f,0.9f,1f);

    void Start(){
        BuildUI();
    }

    public override void BuildUI(){
        ClearUI();
		
        Vector2 size = new Vector2(1f / cols, 1f / rows);

        for(int y = 0; y < rows; y++){
            for(int x = 0; x < cols; x++){
                // Uses a row-major index. Level numbers start at 1 and are padded to two digits,
                // so cell 4 is Level05.
                int i = y * cols + x;
                string name = "_gridItem[" + i + "]";
                GameObject go = GetChildGameObject(name, 1f);
                string levelName = "Level" + (i+1).ToString("D2");
                // After a 0.1 margin, the 0.9 factor compresses the columns. With 4 columns, x
                // runs 0.2125, 0.4375, 0.6625 and 0.8875. Rows sit at the centres of equal bands.
                Vector2 posRatio = new Vector2(0.1f + size.x * 0.9f * (0.5f + x), size.y * (0.5f + y));
                int starsForLevel = FileHandler.Instance.GetStarsForLevel(i + 1);


                if(i < unlockedLevels){ 
                    UIButtonLevel uiButtonLvl = go.AddComponent<UIButtonLevel>();
                    // The star count indexes unlockedLevelTex, so the array needs an entry for
                    // every count that can be returned.
                    uiButtonLvl.InitializeButton(levelName, i + 1, unlockedLevelTex[starsForLevel], font, textColor, posRatio, buttonSize);
                    AddUIChild(uiButtonLvl);
                } else {
                    UIPanel uiGridPanel = go.AddComponent<UIPanel>();
                    uiGridPanel.InitializePanel(levelName, string.Empty, lockedLevelTex, posRatio, buttonSize);
                    AddUIChild(uiGridPanel);
                }
            }
        }

        GameObject goButton = GetChildGameObject("_button[Back]", 1f);
        UIButton uiButton = goButton.AddComponent<UIButton>();
        uiButton.InitializeButton("Back", backButton, new Vector2(0.06f, 0.12f), new Vector2(0.06f, 0.06f));
        AddUIChild(uiButton);
    }

    public override void ShowUI(){
        if(MainScript.Instance.unlockedLevels != unlockedLevels){
            unlockedLevels = MainScript.Instance.unlockedLevels;
            BuildUI();
        }

        base.ShowUI();
    }

    public override void ClearUI(){
        while(transform.childCount > 0){
            // Drops the child from uiChildren before destroying it, so the list holds no destroyed
            // components.
            RemoveUIChild(transform.GetChild(0).gameObject.GetComponent<UIComponent>());
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    public override void OnClickEvent(string name){

        MessagePrompt.Instance.AddPrompt("Clicked: " + name);

        if(name.Equals("[Back]")){
            base.OnClickEvent(name);
        } else {
            // Level buttons report [LevelNN], and characters 1 to 7 strip the brackets to give a
            // scene name such as Level05. Back is passed on up to the parent instead.
            LoadLevel(name.Substring(1, 7));
        }
    }

}
