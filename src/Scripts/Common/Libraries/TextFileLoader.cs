/*
 * Declares a text-file loader type with Open and Close methods.
 */
using UnityEngine;

public class TextFileLoader {
	public TextFileLoader() {
        
	}

    public void Open(string pFilePath) {

    }

    public void Close() {
        
    }
}
