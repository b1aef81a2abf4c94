using System;
using System.Linq;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Extensions
{
	public static class TaggableEntityExtensions
	{
		/// <summary>
		/// Resolves each tag against the database before saving. A new tag value reuses an existing
		/// Tag with the same Value, so duplicate values are not inserted.
		/// </summary>
		public static void InitializeTags<T>(this CoreDbContext db, T entity) where T : ITaggableEntity
		{
			foreach (DbEntityTag tag in entity.Tags)
			{
				if (tag.Tag != null)
				{
					// if tag ID in viewModel is empty then we are adding a new tag to entity (or the shared tag already exists)
					if (tag.Tag.ID == Guid.Empty)
					{
						// A match by Value replaces the view model's Tag instance, so the new
						// entity links to the stored row.
						Tag existingTag = db.Tags.FirstOrDefault(m => m.Value == tag.Tag.Value);
						if (existingTag != null)
						{
							tag.Tag = existingTag;
							tag.TagId = existingTag.ID;
						}
						else
						{
							// No stored tag has this value, so it gets a fresh ID and is inserted
							// as a new Tag.
							tag.Tag.ID = Guid.NewGuid();
							tag.TagId = tag.Tag.ID;
						}
					}
					// otherwise we're updating an existing tag and don't have to do anything
					else
					{
						// for some reason the navigation object is getting cached, which causes the code below to get an error:
						// System.InvalidOperationException: The instance of entity type 'Tag' cannot be tracked because another instance with the key value
						// '{ID: 3527e1b8-f9d6-4d7d-a00b-af2e315d4fb5}' is already being tracked. When attaching existing entities, ensure that only one entity
						// instance with a given key value is attached.
						// This code solves the issue, although it is not ideal because it executes more database calls
						tag.Tag = db.Tags.First(m => m.ID == tag.Tag.ID);
						// TagId must follow the reloaded Tag so that the foreign key and the
						// navigation agree.
						tag.TagId = tag.Tag.ID;
					}
				}

				// if database entity tag ID is empty then we are adding a new tag to a new entity i.e. database entity
				if (tag.ID == Guid.Empty)
				{
					// Runs even when tag.Tag is null, so every join row leaves with an ID.
					tag.ID = Guid.NewGuid();
				}
			}
		}

		/// <summary>
		/// Syncs the tag set by TagId: join rows missing from the view model are deleted, and rows
		/// only in the view model are added with the entity's key.
		/// </summary>
		public static void UpdateTags<T>(this CoreDbContext db, T entity, T viewModel, Action<DbEntityTag, Guid> setForeignKey) 
			where T : DbEntity, ITaggableEntity
		{
			// delete tags
			foreach (DbEntityTag et in entity.Tags.Except(viewModel.Tags, m => m.TagId).Reverse())
			{
				// Removal happens both from the collection and from the context, so the join row
				// is deleted and not just detached.
				entity.Tags.Remove(et);
				db.DbEntityTags.Remove(et);
			}
			// add new tags
			foreach (DbEntityTag et in viewModel.Tags.Except(entity.Tags, m => m.TagId).Reverse())
			{
				// New join rows must point at the stored entity's ID before they are added.
				setForeignKey(et, entity.ID);
				entity.Tags.Add(et);
			}
		}

		/// <summary>
		/// Used when the entity is new, so every tag takes the entity's ID as its foreign key.
		/// </summary>
		public static void SetTagForeignKeys<T>(this T entity, Action<DbEntityTag, Guid> setForeignKey)
			where T : DbEntity, ITaggableEntity
		{
			// set correct foreign keys on added tags
			foreach (DbEntityTag et in entity.Tags)
			{
				setForeignKey(et, entity.ID);
			}
		}
	}
}
