using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace QualaNor.Core.DbModels.Abstract;

public abstract class DbFileEntity : DbEntity, IValidatableEntity
{
	/// <summary>
	/// Gets or sets the name of the file.
	/// </summary>
	[Display(nameof(LocalizedText.DbFileEntity_Name), typeof(LocalizedText))]
	public string Name { get; set; } = null!;

	/// <summary>
	/// Gets or sets the size of the file.
	/// </summary>
	[Display(nameof(LocalizedText.DbFileEntity_Size), typeof(LocalizedText))]
	public long Size { get; set; }

	/// <summary>
	/// Gets or sets the contents of the file.
	/// </summary>
	[Display(nameof(LocalizedText.DbFileEntity_Content), typeof(LocalizedText))]
	public byte[] Content { get; set; } = null!;

	/// <summary>
	/// Reads the stream from its current position to the end and buffers it all in memory. Size is
	/// taken from the copied bytes so it always matches Content.
	/// </summary>
	public void CopyContentsFrom(Stream stream)
	{
		using var memoryStream = new MemoryStream();
		stream.CopyTo(memoryStream);
		var data = memoryStream.ToArray();
		Content = data;
		Size = data.Length;
	}

	public override string ToString()
	{
		return Name;
	}

	/// <summary>
	/// Validates the DbFileEntity, ensuring a valid name, content and size.
	/// </summary>
	public virtual void Validate()
	{
		// Empty and null names are rejected, but whitespace-only names pass.
		if (string.IsNullOrEmpty(Name))
		{
			throw new ValidationException(LocalizedText.DbFileEntity_Exception_NameRequired);
		}

		// Zero-length content is treated the same as missing content.
		if (Content == null || Content.Length == 0) 
		{ 
			throw new ValidationException(LocalizedText.DbFileEntity_Exception_ContentRequired); 
		}

		// Checked apart from Content, so a Size set by hand to zero still fails even when bytes
		// are present.
		if (Size == 0)
		{
			throw new ValidationException(LocalizedText.DbFileEntity_Exception_SizeRequired);
		}
	}
}
