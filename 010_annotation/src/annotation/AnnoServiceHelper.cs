/*
 * Keeps local copies of annotation records in the shared database of AnnoService<EAnnotationData>.
 * Single records are matched by AnnoId, and whole sets by RelationId. InserOrUpdate and Delete
 * first look up the stored row by AnnoId, so callers can pass records that lack the local Id.
 * InserAll replaces one relation's rows in bulk. InitRelationLoader pushes the non-deleted list of
 * a relation to a callback, then pushes it again after table changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnnotationService.AnnotationService;
using UniRx;

namespace annotation
{
    public static class AnnoServiceHelper
    {
        public delegate void DataDelegate(List<Anno<EAnnotationData>> data);

        /// <summary>
        /// If a row with this AnnoId exists, the incoming record takes over that row's Id so Update
        /// overwrites it instead of adding a second row. Otherwise the record is inserted as new.
        /// </summary>
        public static void InserOrUpdate(string annoId, Anno<EAnnotationData> anno)
        {
            var findAnno = AnnoService<EAnnotationData>.Db.Table<Anno<EAnnotationData>>()
                .Where(x => x.AnnoId.Equals(annoId)).FirstOrDefault();
            if (findAnno != null)
            {
                anno.Id = findAnno.Id;
                AnnoService<EAnnotationData>.Db.Update(anno);
            }
            else
            {
                AnnoService<EAnnotationData>.Db.Insert(anno);
            }
        }

        public static void Delete(Anno<EAnnotationData> anno)
        {
            var findAnno = AnnoService<EAnnotationData>.Db.Table<Anno<EAnnotationData>>()
                .Where(x => x.AnnoId.Equals(anno.AnnoId)).FirstOrDefault();
            if (findAnno != null)
                AnnoService<EAnnotationData>.Db.Delete(findAnno);
        }

        /// <summary>
        /// Removes every stored row of the relation before inserting the list. Afterwards that
        /// relation holds exactly annoList; for example, a server list replaces all local rows of a
        /// book.
        /// </summary>
        public static void InserAll(string relationId, List<Anno<EAnnotationData>> annoList)
        {
            AnnoService<EAnnotationData>.Db.Table<Anno<EAnnotationData>>()
                .Delete(x => x.RelationId.Equals(relationId));
            AnnoService<EAnnotationData>.Db.InsertAll(annoList, true);
        }

        /// <summary>
        /// Filters on Delete equal to 0, so rows soft-deleted with Delete set to 1 are left out of
        /// the result.
        /// </summary>
        public static List<Anno<EAnnotationData>> GetEbookAnno(string ebookGuid)
        {
            return AnnoService<EAnnotationData>.Db.Table<Anno<EAnnotationData>>()
                .Where(x => x.RelationId.Equals(ebookGuid) && x.Delete.Equals(0)).ToList();
        }

        /// <summary>
        /// Calls the delegate once right away with the current list. After that it adds a
        /// TableChanged handler, and each call to this method adds one more handler.
        /// </summary>
        public static void InitRelationLoader(string relationId, DataDelegate data)
        {
            var list = GetEbookAnno(relationId);
            data(list);

            AnnoService<EAnnotationData>.Db.TableChanged += (obj, e) =>
            {
                // Changes raised while the database is inside a transaction are skipped, so bulk
                // work does not reload the list once per row.
                if (e.Table.TableName == typeof(Anno<>).Name
                    && AnnoService<EAnnotationData>.Db.IsInTransaction == false)
                {
                    var eList = GetEbookAnno(relationId);
                    data(eList);
                }
            };
        }
    }
}
