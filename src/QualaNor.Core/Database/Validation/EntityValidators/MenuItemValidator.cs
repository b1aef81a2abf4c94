/*
 * Checks every added or modified menu item before it is saved and throws a ValidationException at
 * the first problem found. Every item needs a non-blank title. A URL item needs a non-blank
 * relative URL that resolves against a base address and is accepted by the injected
 * IViewPathValidator. A group item needs at least one child item. Items after the first failing
 * one are not examined.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Sylenix.Mvc.Authorization;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Modules;

namespace QualaNor.Core.Database.Validation.EntityValidators;

public class MenuItemValidator : EntityValidator<MenuItem>
{
    private readonly IViewPathValidator viewPathValidator;

    /// <summary>
    /// The path validator decides which relative URLs count as known pages.
    /// </summary>
    public MenuItemValidator(IViewPathValidator viewPathValidator)
    {
        this.viewPathValidator = viewPathValidator;
    }

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // Despite the variable name, modified entries are included as well as added ones. Only
        // entities that are MenuItem or derived from it pass OfType.
        var addedEntities = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<MenuItem>();

        foreach(var item in addedEntities)
        {
            if(string.IsNullOrWhiteSpace(item.Title))
            {
                throw new ValidationException(LocalizedText.MenuItemValidator_Exception_TitleRequired);
            }

            if(item is UrlMenuItem url)
            {
                if(string.IsNullOrWhiteSpace(url.Url))
                {
                    throw new ValidationException(string.Format(LocalizedText.MenuItemValidator_Exception_UrlRequired, item.Title));
                }


                // Any well-formed absolute URI is refused here, so only relative paths continue.
                if(Uri.IsWellFormedUriString(url.Url, UriKind.Absolute))
                {
                    throw new ValidationException(string.Format(LocalizedText.MenuItemValidator_Exception_RelativeUrlRequired, item.Title, url.Url));
                }

                // The relative URL is combined with a fixed placeholder base only to prove that it
                // parses. The resulting Uri is discarded.
                if (Uri.TryCreate(new Uri("http://localhost/"), url.Url, out _) == false)
                {
                    throw new ValidationException(string.Format(LocalizedText.MenuItemValidator_Exception_InvalidUrl, item.Title, url.Url));
                }

                if(viewPathValidator.IsKnownPath(url.Url) == false)
                {
                    throw new ValidationException(string.Format(LocalizedText.MenuItemValidator_Exception_UnknownUrl, item.Title, url.Url));
                }               
            }

            // This check is separate from the URL branch, so an item is only subjected to it if it
            // is a GroupMenuItem.
            if(item is GroupMenuItem group)
            {
                // A group with zero children fails. Its own title is used in the message.
                if(group.Items.Count == 0)
                {
                    throw new ValidationException(string.Format(LocalizedText.MenuItemValidator_Exception_GroupItemsRequired, group.Title));
                }
            }
        }
    }
}
