/*
 * Static entry point that builds controls from the Autofac container: a control factory is looked
 * up by name, and the skin registered for the control's runtime type, if any, is applied to its
 * GameObject. Init must run first because every lookup goes through DependencyInjection.Container.
 */
using System;
using Autofac;
using EpubParserMgr;
using HtmlParserMgr;
using UnityEngine;
using GarreLor;

public class GuiControlCreator
{
	public static void Init()
    {
        DependencyInjection.Init();
        ResFactory.Instance.Init(Application.streamingAssetsPath + "/", false, "ResManagerCache", 0);
    }

    public static Common._3dpControl.IControl Example()
    {
        return CreateControlWithSkin<AudioPlayerControl.AudioPlayerControl>();
    }

    public static Common._3dpControl.IControl CreateControl(string controlName)
	{
		if(string.IsNullOrEmpty(controlName))
		{
			throw new ArgumentNullException("controlName");
		}
		return DependencyInjection.Container.ResolveKeyed<Common._3dpControl.IControlFactory>(controlName).Create();
	}
    public static T CreateControl<T>() where T : class, Common._3dpControl.IControl
    {
        // The key is the type's simple Name, so factories must be registered under that name; if
        // the created control is not a T, the as cast yields null.
        return CreateControl(typeof(T).Name) as T;
    }

    public static Common._3dpControl.IControl CreateControlWithSkin(string controlName)
    {
        Common._3dpControl.IControl control = CreateControl(controlName);
        if (DependencyInjection.Container.IsRegisteredWithKey<UICommon._3dpControl.SkinSuiteBase>(control.GetType()))
        {
            DependencyInjection.Container.ResolveKeyed<UICommon._3dpControl.SkinSuiteBase>(control.GetType()).UpdateData(control.gameObject, true);
        }
        return control;
    }
    public static T CreateControlWithSkin<T>() where T : class, Common._3dpControl.IControl
    {
        return CreateControlWithSkin(typeof(T).Name) as T;
    }
}
