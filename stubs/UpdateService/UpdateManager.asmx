<%@ WebService Language="C#" Class="UpdateService.UpdateManagerService, UpdateService" %>
