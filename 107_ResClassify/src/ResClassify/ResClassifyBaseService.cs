/*
 * Generic adapter base whose type argument T is the interface returned by GetInterfaceType, so
 * each API interface can share this setup. Awake runs the base initialisation, then takes the base
 * URL from ResInfoConfig.
 */
using ResClassify;
using System;
using UniRx;

using ResClassify.Adapter;
using ResClassify.Api;

/// <summary>
///  分类
/// </summary>
namespace ResClassify
{
    public class ResClassifyBaseService<T> : ApiRestAdapter
    {
        Retrofit.Converter.Converter convert;
        public void Awake()
        {
            base.Awake();
            SetBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(T);
        }

        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            convert = new Retrofit.Converter.DefalutConvert();
        }

    }
}
