using UnityEngine;

public static class TextUtil
{
	static float bodyPercent = 0.9f;
	static int maxRuns = 20;
	
	public static string FormatString(string text,
		GUIText guiText,
	    Rect rect)
	{
		return FormatString(text, guiText, rect, 0);
	}
		
    // This method is used to format very long lines of text so it fits within the
    // textfield.
	public static string FormatString(string text,
		GUIText guiText,
	    Rect rect,
		int runCount)
	{
		if(runCount >= maxRuns)
		{
			return text;
		}
		if(rect.width <= 1 || rect.height <= 1)
		{
			return text;
		}
		if(text.Length == 0)
		{
			return text;
		}
	    //Break the long line into seperate words.
		string[] words = text.Split(' ');

	    //Create the newline string
	    string newText = string.Empty;
        
        for(int i=0;i<words.Length;++i)
	    {
		    string s = words[i].Trim();
		
		    //Add a new line at the beginning
		    if(i == 0) {
		        newText = words[0];
			}
		    else
		    {
		        newText = newText + " " + s;
			}
	
		    //Set the new text or the GUItext(not the final one)
		    guiText.text = newText;
			Rect r = guiText.GetScreenRect();
	
		    //Check if the size of the text is bigger than the gui Text maximum rectangle
		    if ( r.size.x > rect.size.x * bodyPercent )
		    {
		        int split = newText.Length - s.Length;
		        if(split > 0)
		        {
		            newText = newText.Substring(0,split);
		            newText = newText + "\n" + s;
		            //Update the text
		            guiText.text = newText;
		        }
		        else
		        {
		            //Scale down the font.
		            text = text.Replace("\n", string.Empty);
		            guiText.fontSize = (int)(guiText.fontSize * 0.95f);
		            return FormatString(text, guiText, rect, ++runCount);
		        }
		    }
	    }
		
		// Finally we need to check the text vertical (TextAnchor.MiddleCenter)
	    if( guiText.GetScreenRect().size.y > rect.size.y * bodyPercent )
	    {
		    /* This code can reduce text size and recalculate */
		    text = text.Replace("\n", string.Empty);
		    guiText.fontSize = (int)(guiText.fontSize * 0.95f);
		    return FormatString(text, guiText, rect, ++runCount);
		}
		
		//Return the formatted text.
	    return newText;
	}
}
