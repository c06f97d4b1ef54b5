<%@ WebHandler Language="C#" Class="UpdateService.ProgramReleasesFeed, UpdateService" %>
