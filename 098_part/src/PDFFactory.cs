/*
 * Builds PDF objects for the custom type system. The build parameter saved for an object is its
 * PdfObject resource id. Loading makes a new "PDF" object whose PdfObject loads that id, and
 * reports the object when done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CustomTypeInterface;

public class PDFFactory : ICustomTypeFactory
{
    public string GetBuildParam(GameObject obj)
    {
        PdfObject sc = obj.GetComponent<PdfObject>();
        // Objects without a PdfObject give an empty build parameter.
        if( !sc )
            return string.Empty;

        return sc.GetResId();
    }

    public List<string> GetDependResourceIDs(GameObject go)
    {
        return null;
    }

    public void Load(string buildParam, System.Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null)
    {
        GameObject goPdf = new GameObject("PDF");

        PdfObject scPdf = goPdf.AddComponent<PdfObject>();
        scPdf.LoadPdf(buildParam, (bool bSuc) =>
        {
            // The new object is passed on failure too and is not destroyed here.
            if (null != loadFinished)
                loadFinished(bSuc, goPdf);
        }, loadProgress);
    }
}
