/*
 * Data shapes for a JSON web API. Newtonsoft JsonProperty attributes map each field to a
 * snake_case key. Request bodies expose setters that assign one field and return the same
 * instance, so a body is built in one chained expression and then serialized. Response items are
 * plain fields filled by deserialization. The types fall into three groups: a user's collections
 * and their categories (check, add, add to several categories, move, delete, list), share and
 * keyword replies, and lobby publishing (create, update, release, countdown, platform, tags). When
 * serialized with default settings, fields that were never set are still written, as null for
 * references and 0 for ints.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using System;
namespace ResClassify
{
		// 作品集

		//状态
		[Serializable]
		public class CheckBookCollectBody
		{
				/// <summary>
				/// Request body naming one resource and one category, each by its guid string.
				/// </summary>
				[JsonProperty("category_guid")]
				public string categoryId;
				[JsonProperty("guid")]
				public string resId;

				/// <summary>
				/// Each setter assigns and returns this, so calls chain, e.g. new
				/// CheckBookCollectBody().SetCategoryId(c).SetResId(r) yields one body with both
				/// guids set.
				/// </summary>
				public CheckBookCollectBody SetCategoryId (string id)
				{
						categoryId = id;
						return this;
				}

				public CheckBookCollectBody SetResId (string id)
				{
						resId = id;
						return this;
				}
		}


		public class CheckBookCollectItem
		{
				[JsonProperty ("is_exist")]
				public int isExist;
		}

		[Serializable]
		public class CollectBookBody
		{
				/// <summary>
				/// Holds both a list form and a single form of the resource. A caller sets the one
				/// the request needs, and the other is written as null under default serializer
				/// settings.
				/// </summary>
				[JsonProperty ("multi_resource")]
				public List<CollectBookId> bookIds;

				[JsonProperty ("resource")]
				public CollectBookId bookId;

				[JsonProperty ("category_guid")]
				public string categoryId;

				public CollectBookBody SetBookIds (List<CollectBookId> ids)
				{
						bookIds = ids;
						return this;
				}

				public CollectBookBody SetCategoryId (string id)
				{
						categoryId = id;
						return this;
				}

				/// <summary>
				/// Replaces the single resource only and leaves bookIds as it was.
				/// </summary>
				public CollectBookBody SetBookId (CollectBookId id)
				{
						bookId = id;
						return this;
				}
		}

		[Serializable]
		public class CollectBookId
		{
				/// <summary>
				/// Wraps one guid so it serializes as an object with a guid key rather than a bare
				/// string. It is the element of the multi_resource list and array, and the resource
				/// field of the multi-category and move bodies.
				/// </summary>
				[JsonProperty ("guid")]
				public string resId;

				public CollectBookId SetBookId (string id)
				{
						resId = id;
						return this;
				}
		}


		/// <summary>
		/// The DateTime fields are parsed by Newtonsoft from the reply's date values. If one cannot
		/// be parsed, DefalutConvert.FromBody throws ConversionException instead of returning the
		/// item. custom is typed object, so a nested JSON object arrives as a JObject that callers
		/// must read as such.
		/// </summary>
		public class CollectBookItem
		{
				// 	作品ID
				[JsonProperty ("id")]
				public string resId;
				// 	分类ID
				[JsonProperty ("category_guid")]
				public string categoryId;
				// 	标题
				[JsonProperty ("title")]
				public string name;
				// 	封面
				[JsonProperty ("cover")]
				public string iconUrl;
				// 	作者
				[JsonProperty ("creator")]
				public string author;
				// 	简介
				[JsonProperty ("description")]
				public string description;
				// 	更新内容
				[JsonProperty ("version")]
				public string version;
				// 作品更新时间
				[JsonProperty ("update_time")]
				public DateTime updateTime;
				// 作品发布时间
				[JsonProperty ("create_time")]
				public DateTime createTime;
				// 	收藏时间
				[JsonProperty ("collect_time")]
				public DateTime collectTime;
				// 	扩展信息
				[JsonProperty ("custom")]
				public object custom;
				// 	作品类型
				[JsonProperty ("type")]
				public string type;
				// 	作品中的包含的素材数量
				[JsonProperty ("book_num")]
				public string bookNum;
		}

		/// <summary>
		/// Pairs one resource with a list of category guids under multi_category_guid, so a single
		/// request covers several categories.
		/// </summary>
		[Serializable]
		public class CollectBookMultiBody
		{
				[JsonProperty ("resource")]
				public CollectBookId
						id;
				[JsonProperty ("multi_category_guid")]
				public List<string>
						categorylist;

				/// <summary>
				/// Despite its name, this takes the whole list and stores that reference, replacing
				/// any earlier list.
				/// </summary>
				public CollectBookMultiBody SetCategoryId (List<string> ids)
				{
						categorylist = ids;
						return this;
				}

				public CollectBookMultiBody SetResId (CollectBookId id)
				{
						this.id = id;
						return this;
				}
		}

		[Serializable]
		public class CollectCategoryBody
		{
				[JsonProperty ("category_name")]
				public string categoryName;
				/// <summary>
				/// Carries both name and guid. A request that needs only one leaves the other null.
				/// </summary>
				[JsonProperty ("category_guid")]
				public string categoryId;

				public CollectCategoryBody SetCategoryName (string name)
				{
						categoryName = name;
						return this;
				}

				public CollectCategoryBody SetCategoryId (string id)
				{
						categoryId = id;
						return this;
				}
		}

		/// <summary>
		/// A paging wrapper whose type parameter lets the same shape hold any item type, such as
		/// CollectBookItem or CollectCategoryItem. limit is a string while the two counts are ints.
		/// </summary>
		public class CollectCategoryEntry<T>
		{
				// 当前页面资源数量
				[JsonProperty ("limit")]
				public string limit;
				// 用户的所有素材数量
				[JsonProperty ("total_count")]
				public int total;
				// 当前页面素材数量
				[JsonProperty ("item_count")]
				public int itemCount;
				// 信息
				[JsonProperty ("items")]
				public List<T> items;

				/// <summary>
				/// Returns the stored list itself, not a copy, so caller changes show in this
				/// entry. It is null when the reply had no items key.
				/// </summary>
				public List<T> GetItem ()
				{
						return items;
				}
		}


		/// <summary>
		/// bookCount is a string, unlike the int counts in CollectCategoryEntry, so callers must
		/// parse it before any arithmetic.
		/// </summary>
		public class CollectCategoryItem
		{
				// 分类GUID
				[JsonProperty ("category_guid")]
				public string categoryId;
				// 分类名字
				[JsonProperty ("category_name")]
				public string categoryName;
				// 分类下作品数
				[JsonProperty ("book_num")]
				public string bookCount;
		}

		/// <summary>
		/// Names one resource together with its source and target category guids.
		/// </summary>
		[Serializable]
		public class CollectMoveBookBody
		{
				[JsonProperty ("resource")]
				public CollectBookId
						id;
				[JsonProperty ("source_category_guid")]
				public string
						orginCategoryId;
				[JsonProperty ("target_category_guid")]
				public string
						targetCategoryId;

				public CollectMoveBookBody SetBookId (CollectBookId id)
				{
						this.id = id;
						return this;
				}

				public CollectMoveBookBody SetCategoryOrginId (string id)
				{
						orginCategoryId = id;
						return this;
				}

				public CollectMoveBookBody SetCategoryTargetId (string id)
				{
						targetCategoryId = id;
						return this;
				}
		}

		/// <summary>
		/// ids is an array here, while CollectBookBody uses a List for the same multi_resource key.
		/// Both serialize as JSON arrays.
		/// </summary>
		[Serializable]
		public class DelCollectBody
		{
				[JsonProperty ("multi_resource")]
				public CollectBookId[] ids;
				[JsonProperty ("category_guid")]
				public string
						categoryId;

				/// <summary>
				/// Stores the caller's array reference as is, so later edits to that array change
				/// what is sent.
				/// </summary>
				public DelCollectBody SetBookIds (CollectBookId[] ids)
				{
						this.ids = ids;
						return this;
				}

				public DelCollectBody SetCategoryId (string id)
				{
						categoryId = id;
						return this;
				}
		}


		// 复制作品到作品集

		[Serializable]
		public class CopyMapAuthorItem
		{
				[JsonProperty ("author")]
				public string author;

				/// <summary>
				/// This is the only constructor, so Newtonsoft builds the type through it and
				/// matches the parameter to the author key by name.
				/// </summary>
				public CopyMapAuthorItem (string author)
				{
						this.author = author;
				}
		}

		[Serializable]
		public class CopyMapShareBody
		{
				[JsonProperty ("share_scene")]
				public string shareSceneType;
		}

		[Serializable]
		public class CopyMapShareItem
		{
				[JsonProperty ("share_code")]
				public string shareCode;
		}

		[Serializable]
		public class KeywordResponse
		{
				[JsonProperty ("default_keyword")]
				public string defaultKeyWord;
		}

		//获取作品列表时的过滤字段
		public class ApiField
		{

				/// <summary>
				/// Constant query keys for list and lobby filters. Being const, each value is
				/// compiled into the code that uses it, so changing a value needs that code
				/// rebuilt.
				/// </summary>
				public const string
						LobbyAppId = "app_id";
				public const string
						LobbyUserName = "user_name";
				public const string
						LobbyAppName = "app_name";
				public const string
						LobbyVersion = "version";
				public const string
						LobbyReleaseMode = "release_mode";
				public const string
						Page = "page";
				public const string
						Size = "size";
				public const string
						Sorts = "sorts";
				public const string
						Status = "status";
				public const string
						accessType = "access_type";
				public const string
						NewName = "new_name";
		}

		//作品集

		//上下架
		[Serializable]
		public class LobbyBody
		{
				[JsonProperty ("app_id")]
				public string appId;

				public LobbyBody SetAppId (string appId)
				{
						this.appId = appId;
						return this;
				}
		}

		//倒计时
		[Serializable]
		public class LobbyCountDownItem
		{
				[JsonProperty ("remain")]
				public int remainTime;
		}

		//发布
		public class LobbyCreateBody
		{
				/// <summary>
				/// Matches LobbyUpdateBody except that it names the resource by resid, where
				/// LobbyUpdateBody uses app_id.
				/// </summary>
				[JsonProperty ("resid")]
				public string resId;
				[JsonProperty ("app_name")]
				public string appName;
				[JsonProperty ("icon")]
				public string icon;
				/// <summary>
				/// need_server and need_deploy are ints, which cannot be null, so they are written
				/// as 0 when their setters are never called.
				/// </summary>
				[JsonProperty ("need_server")]
				public int needServer;
				[JsonProperty ("introduction")]
				public string introduction;
				[JsonProperty ("version")]
				public string version;
				[JsonProperty ("need_deploy")]
				public int needDeploy;

				public LobbyCreateBody SetResId (string resId)
				{
						this.resId = resId;
						return this;
				}

				public LobbyCreateBody SetAppName (string appName)
				{
						this.appName = appName;
						return this;
				}

				public LobbyCreateBody SetIcon (string icon)
				{
						this.icon = icon;
						return this;
				}

				public LobbyCreateBody SetNeedServer (int needServer)
				{
						this.needServer = needServer;
						return this;
				}

				public LobbyCreateBody SetVersion (string version)
				{
						this.version = version;
						return this;
				}

				public LobbyCreateBody SetIntroduction (string introduction)
				{
						this.introduction = introduction;
						return this;
				}

				public LobbyCreateBody SetNeedDeploy (int needDeploy)
				{
						this.needDeploy = needDeploy;
						return this;
				}
		}

		//体验版
		[Serializable]
		public class LobbyExpTempEntry
		{
				/// <summary>
				/// A nested type, so outside code names it LobbyExpTempEntry.LobbyExpTempItem.
				/// </summary>
				public class LobbyExpTempItem
				{

						[JsonProperty ("tempid")]
						public int tempId;
						[JsonProperty ("name")]
						public string name;
						[JsonProperty ("content")]
						public string content;
				}

				/// <summary>
				/// Stays null when the reply has no temp key.
				/// </summary>
				[JsonProperty ("temp")]
				public List<LobbyExpTempItem> expTempList;
		}

		//作品命名
		public class LobbyNameRepeatItem
		{
				[JsonProperty ("is_duplicate")]
				public int isRepeat;
		}

		//在线资源
		public class LobbyOnlineCount
		{
				[JsonProperty ("online")]
				public int onlineCount;
		}

		//平台
		public class LobbyPlatformItem
		{
				[JsonProperty ("web")]
				public int
						platformWeb;
				[JsonProperty ("pc")]
				public int
						platformPc;
				[JsonProperty ("mobile")]
				public int
						platformMobile;
				[JsonProperty ("android")]
				public int
						platformAndroid;
				[JsonProperty ("ios")]
				public int
						platformIos;
				[JsonProperty ("wp")]
				public int
						platformWp;
		}

		public class LobbyProductInfoFliter
		{
				/// <summary>
				/// These properties carry no JsonProperty, so Newtonsoft would use their C# names
				/// (userId, appId, version, accessType). The snake_case strings in ApiField are
				/// separate and are not linked to them.
				/// </summary>
				public int userId {
						get;
						set;
				}

				public string appId {
						get;
						set;
				}

				public string version {
						get;
						set;
				}

				public int accessType {
						get;
						set;
				}

				public LobbyProductInfoFliter SetUserId (int userId)
				{
						this.userId = userId;
						return this;
				}

				public LobbyProductInfoFliter SetAppId (string appId)
				{
						this.appId = appId;
						return this;
				}

				public LobbyProductInfoFliter SetVersion (string version)
				{
						this.version = version;
						return this;
				}

				public LobbyProductInfoFliter SetAccessType (int type)
				{
						accessType = type;
						return this;
				}
		}

		//取消发布
		[Serializable]
		public class LobbyReleaseAppItem
		{
				/// <summary>
				/// JsonProperty on an auto-property maps the key just as it does on a field.
				/// </summary>
				[JsonProperty ("app_id")]
				public string appId {
						get;
						set;
				}
		}

		//更新发布
		public class LobbyReleaseBody
		{
				/// <summary>
				/// Unlike the create and update bodies, this one has a tenant field and no
				/// need_server or need_deploy.
				/// </summary>
				[JsonProperty ("app_id")]
				public string appId;
				[JsonProperty ("app_name")]
				public string appName;
				[JsonProperty ("icon")]
				public string icon;
				[JsonProperty ("introduction")]
				public string introduction;
				[JsonProperty ("version")]
				public string version;
				[JsonProperty ("tenant")]
				public string tenantId;

				public LobbyReleaseBody SetAppId (string appId)
				{
						this.appId = appId;
						return this;
				}

				public LobbyReleaseBody SetAppName (string appName)
				{
						this.appName = appName;
						return this;
				}

				public LobbyReleaseBody SetIcon (string icon)
				{
						this.icon = icon;
						return this;
				}

				public LobbyReleaseBody SetVersion (string version)
				{
						this.version = version;
						return this;
				}

				public LobbyReleaseBody SetIntroduction (string introduction)
				{
						this.introduction = introduction;
						return this;
				}

				public LobbyReleaseBody SetTenantId (string tenantId)
				{
						this.tenantId = tenantId;
						return this;
				}
		}

		//lobby item
		public class LobbyResItem
		{
				// 	新工具ppt资源pkg
				[JsonProperty ("base_pkg_resid")]
				public string
						tempResId;
				// exe
				[JsonProperty ("base_exe_resid")]
				public string
						tempExeId;
				/// <summary>
				/// The base_ ids and the plain ids each name a pkg and an exe resource. A web
				/// package id and an editor id sit alongside them.
				/// </summary>
				[JsonProperty ("pkg_resid")]
				public string
						resId;
				[JsonProperty ("exe_resid")]
				public string
						exeId;
				// web包
				[JsonProperty ("web_resid")]
				public string
						webResId;
				//	宽度
				[JsonProperty ("width")]
				public int
						width;
				//	高度
				[JsonProperty ("height")]
				public int
						height;
				//	编辑器
				[JsonProperty ("editor_resid")]
				public string
						editorResid;
		}

		//标签详情
		public class LobbyTagDetailItem
		{
				/// <summary>
				/// Both tag arrays stay null when the reply omits their keys.
				/// </summary>
				[JsonProperty ("game_tags")]
				public string[]
						gameTags;
				[JsonProperty ("edu_tags")]
				public string[]
						eduTags;
		}

		//信息更新
		public class LobbyUpdateBody
		{
				[JsonProperty ("app_id")]
				public string appId;
				[JsonProperty ("app_name")]
				public string appName;
				[JsonProperty ("icon")]
				public string icon;
				[JsonProperty ("need_server")]
				public int needServer;
				[JsonProperty ("introduction")]
				public string introduction;
				[JsonProperty ("version")]
				public string version;
				[JsonProperty ("need_deploy")]
				public int needDeploy;

				public LobbyUpdateBody SetAppId (string appId)
				{
						this.appId = appId;
						return this;
				}

				public LobbyUpdateBody SetAppName (string appName)
				{
						this.appName = appName;
						return this;
				}

				public LobbyUpdateBody SetIcon (string icon)
				{
						this.icon = icon;
						return this;
				}

				public LobbyUpdateBody SetNeedServer (int needServer)
				{
						this.needServer = needServer;
						return this;
				}

				public LobbyUpdateBody SetVersion (string version)
				{
						this.version = version;
						return this;
				}

				public LobbyUpdateBody SetIntroduction (string introduction)
				{
						this.introduction = introduction;
						return this;
				}

				public LobbyUpdateBody SetNeedDeploy (int needDeploy)
				{
						this.needDeploy = needDeploy;
						return this;
				}
		}

		//更新
		public class LobbyUpdateItem
		{
				[JsonProperty ("app_id")]
				public string appId;
				[JsonProperty ("version")]
				public string version;
				[JsonProperty ("introduction")]
				public string introduction;
				[JsonProperty ("update_content")]
				public string updateInformation;
				/// <summary>
				/// The key releasetime has no underscore, unlike update_time and create_time
				/// elsewhere. Each JsonProperty key must match the reply exactly or the field keeps
				/// its default.
				/// </summary>
				[JsonProperty ("releasetime")]
				public DateTime releaseTime;
		}
}
