/*
 * A Unity asset that holds three directory path strings used for Excel export output.
 */
using System;
using UnityEngine;

[Serializable]
public class ExcelExportSetting : ScriptableObject
{
    public string ExportExternalDir;

    public string ExportScriptDir;

    public string ExportEditorScriptDir;
}
