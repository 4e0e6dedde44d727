// Stand-in for the maker's shared library: QAToolkit, the QA tools' settings: where their exports go.
using System.IO;
using UnityEngine;

public class QAToolkit
{
	public string QAToolkitPath { get { return Path.Combine(Application.persistentDataPath, "QAToolkit"); } }
}
