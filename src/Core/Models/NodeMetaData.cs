/*
 * Defines node metadata shapes and the DataType tags that identify them. NodeMetaData is the full
 * shape stored on Node and NodeCreate. MetaDataBase and its subclasses each pair a tag string with
 * a GetJson builder, and GetMetaData reads JSON back, so code can first read only DataType and
 * then pick the matching typed reader. These tag strings are what Node.GetNodesByMetaDataAsync
 * queries by.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    /// <summary>
    /// Node.MetaData is converted with settings that ignore missing members, so JSON from any
    /// GetJson builder below also fits this class, and absent fields keep their defaults.
    /// </summary>
    [Serializable]
    public class NodeMetaData
    {
        public string DataType;
        public string EditorVersion;
        /// <summary>
        /// InternalCourseMetaData has no Version, so course JSON built by CourseMetaData leaves
        /// Version at 0 when it is read here.
        /// </summary>
        public int Version;
        
        /// <summary>
        /// Course Only
        /// </summary>
        public string IdString;
        public bool IsPublic;
        public string LastExportBy;
        public DateTime LastExportOn;
        public List<string> ObjectivesStringList;
        public string OverviewString;
    }

    public class MetaDataBase
    {
        /// <summary>
        /// Reads only DataType and skips any other properties, so it works on metadata of every
        /// kind; a category's JSON, for example, gives DataType CATEGORY.
        /// </summary>
        public static MetaData GetMetaData(string json)
        {
            return JsonConvert.DeserializeObject<MetaData>(json);
        }

        /// <summary>
        /// Minimal shape shared by every tag-only builder; serializing it gives a single DataType
        /// property.
        /// </summary>
        public class MetaData
        {
            public string DataType { get; set; }
        }
    }
    
    public class CategoryMetaData : MetaDataBase
    {
        /// <summary>
        /// Tags are public static fields rather than constants, so assigning one changes every
        /// later GetJson output of that class.
        /// </summary>
        public static string DataType = "CATEGORY";

        public static string GetJson(bool isPublic)
        {
            // GetJson(true) gives {"DataType":"CATEGORY","IsPublic":true}.
            return JsonConvert.SerializeObject(new CateogryMetaData { DataType = DataType, IsPublic = isPublic });
        }

        /// <summary>
        /// Hides the base reader with one that also keeps IsPublic; calling
        /// MetaDataBase.GetMetaData instead returns only DataType.
        /// </summary>
        public new static CateogryMetaData GetMetaData(string json)
        {
            return JsonConvert.DeserializeObject<CateogryMetaData>(json);
        }

        public class CateogryMetaData
        {
            public string DataType { get; set; }
            public bool IsPublic { get; set; }
        }
    }
    
  public class CategoryOldImageMetaData : MetaDataBase
    {
        public static string DataType = "CATEGORY_IMAGE";

        /// <summary>
        /// Emits only the tag, as in {"DataType":"CATEGORY_IMAGE"}, using the base MetaData shape.
        /// </summary>
        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    public class CategoryImageMetaData : MetaDataBase
    {
        /// <summary>
        /// CategoryImageMetaData and CourseImageMetaData share the THUMBNAIL tag, so DataType alone
        /// cannot tell category images from course images.
        /// </summary>
        public static string DataType = "THUMBNAIL";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }

    public class CourseImageMetaData : MetaDataBase
    {
        public static string DataType = "THUMBNAIL";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }

    public class CourseMetaData : MetaDataBase
    {
        public static string DataType = "COURSE";

        /// <summary>
        /// Serializes the caller's object as it is; no tag is filled in, so a DataType left null
        /// stays null in the JSON.
        /// </summary>
        public static string GetJson(InternalCourseMetaData metaData)
        {
            return JsonConvert.SerializeObject(metaData);
        }

        /// <summary>
        /// Leaves EditorVersion, OverviewString and ObjectivesStringList null, and the default
        /// serializer settings write those nulls into the JSON instead of omitting them.
        /// </summary>
        public static string GetJson(string idString, bool isPublic, string lastExportedBy, DateTime lastExportedOn)
        {
            return JsonConvert.SerializeObject(new InternalCourseMetaData()
            {
                DataType = DataType, IdString = idString, IsPublic = isPublic, LastExportBy = lastExportedBy,
                LastExportOn = lastExportedOn
            });
        }

        /// <summary>
        /// Keeps every course field; properties missing from the JSON stay null, false or the
        /// default DateTime.
        /// </summary>
        public new static InternalCourseMetaData GetMetaData(string json)
        {
            return JsonConvert.DeserializeObject<InternalCourseMetaData>(json);
        }

        /// <summary>
        /// NodeMetaData mirrors this shape for course nodes, apart from its extra Version field.
        /// </summary>
        public class InternalCourseMetaData
        {
            public string DataType { get; set; }
            public string IdString { get; set; }
            public bool IsPublic { get; set; }
            public string EditorVersion { get; set; }
            public string OverviewString { get; set; }
            public List<string> ObjectivesStringList { get; set; }
            public string LastExportBy { get; set; }
            public DateTime LastExportOn { get; set; }
        }
    }

    /// <summary>
    /// Each bundle class below differs only in its tag string, and its GetJson output is always
    /// {"DataType":tag}.
    /// </summary>
    public class BundleMetaData : MetaDataBase
    {
        public static string DataType = "BUNDLE";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }

    public class BundleAndroidMetaData : MetaDataBase
    {
        public static string DataType = "BUNDLE_ANDROID";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }

    public class BundleIOsMetaData : MetaDataBase
    {
        public static string DataType = "BUNDLE_IOS";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }

    public class BundleStandaloneMacMetaData : MetaDataBase
    {
        public static string DataType = "BUNDLE_STANDALONE_MAC";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }

    public class BundleStandaloneWinMetaData : MetaDataBase
    {
        /// <summary>
        /// Classes named StandaloneWin use tags without WIN: BUNDLE_STANDALONE here, and
        /// STANDALONE_OVERVIEW and STANDALONE_CONTENT below, unlike the STANDALONE_MAC tags.
        /// </summary>
        public static string DataType = "BUNDLE_STANDALONE";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
 
    public class BundlePrefabMetaData : MetaDataBase
    {
        /// <summary>
        /// The prefab and media tags start with COURSE_ rather than BUNDLE_, despite the class
        /// names.
        /// </summary>
        public static string DataType = "COURSE_PREFABS";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }

    public class BundleMediaMetaData : MetaDataBase
    {
        public static string DataType = "COURSE_MEDIA";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    /// <summary>
    /// Platform overview and content tags follow a PLATFORM_KIND pattern, such as ANDROID_OVERVIEW
    /// and ANDROID_CONTENT.
    /// </summary>
    public class AndroidOverviewMetaData : MetaDataBase
    {
        public static string DataType = "ANDROID_OVERVIEW";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    public class AndroidContentMetaData : MetaDataBase
    {
        public static string DataType = "ANDROID_CONTENT";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    public class IOsOverviewMetaData : MetaDataBase
    {
        public static string DataType = "IOS_OVERVIEW";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    public class IOsContentMetaData : MetaDataBase
    {
        public static string DataType = "IOS_CONTENT";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
 
    public class StandaloneMacOverviewMetaData : MetaDataBase
    {
        public static string DataType = "STANDALONE_MAC_OVERVIEW";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    public class StandaloneMacContentMetaData : MetaDataBase
    {
        public static string DataType = "STANDALONE_MAC_CONTENT";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    public class StandaloneWinOverviewMetaData : MetaDataBase
    {
        public static string DataType = "STANDALONE_OVERVIEW";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
    
    public class StandaloneWinContentMetaData : MetaDataBase
    {
        public static string DataType = "STANDALONE_CONTENT";

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(new MetaData() { DataType = DataType });
        }
    }
}
